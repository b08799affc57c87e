/*
 * Starts evurl1.exe from this program's folder through Windows Task Scheduler and waits for it to
 * finish. It passes the first two command-line arguments, quoted, followed by the fixed values 0
 * and 100. It replaces any existing task named "evu" and registers a new one under the current
 * user, then starts it with schtasks. After a ten-second pause it checks the process list every
 * second and returns once no running process name contains "evurl1".
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32.TaskScheduler;

namespace evurl
{
    internal class Program
    {
        /// <summary>
        /// Requires at least two arguments, or args[1] throws.
        /// </summary>
        static async System.Threading.Tasks.Task Main(string[] args)
        {
            // 작업 이름
            string taskName = "evu";

            // 실행할 EXE
            string exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "evurl1.exe");

            // 전달 인수
            string arguments = "\"" + args[0] + "\" \"" + args[1] + "\" 0 100";

            // 현재 사용자 정보
            string currentUser = Environment.UserDomainName + "\\" + Environment.UserName;

            // Task Scheduler 서비스 초기화
            using (TaskService ts = new TaskService())
            {
                // 기존 작업 있으면 삭제
                Microsoft.Win32.TaskScheduler.Task existing = ts.GetTask(taskName);
                if (existing != null)
                {
                    ts.RootFolder.DeleteTask(taskName, true);
                    Console.WriteLine("🗑 기존 작업 삭제 완료");
                }

                // 새 작업 정의
                TaskDefinition td = ts.NewTask();
                td.RegistrationInfo.Description = "evurl1.exe를 일반 권한으로 실행";

                // 원래 로그인한 사용자 권한
                td.Principal.UserId = currentUser;
                // InteractiveToken runs the task in the logged-on user's session without storing a
                // password, and LUA asks for the limited, non-elevated token.
                td.Principal.LogonType = TaskLogonType.InteractiveToken;
                td.Principal.RunLevel = TaskRunLevel.LUA; // ✅ 관리자 권한 요청하지 않음

                // 실행 동작
                td.Actions.Add(new ExecAction(exePath, arguments, null));

                // 실행 조건
                td.Settings.DisallowStartIfOnBatteries = false;
                td.Settings.StopIfGoingOnBatteries = false;

                // 작업 등록
                ts.RootFolder.RegisterTaskDefinition(taskName, td);
                Console.WriteLine("✅ 작업 스케줄러 등록 완료");

                // 작업 실행
                Process.Start("schtasks", "/run /tn " + taskName);

                // Gives the scheduler time to start evurl1.exe. Without this pause, the loop below
                // could find no process yet and exit at once.
                await System.Threading.Tasks.Task.Delay(10000);


                // There is no time limit, so the program waits as long as any matching process
                // keeps running.
                while (true)
                {
                    bool find = false;

                    foreach (Process pr in Process.GetProcesses())
                    {
                        // Contains is a substring match, so any process whose name includes
                        // "evurl1" keeps the wait going, not only the one just started.
                        if (pr.ProcessName.Contains("evurl1"))
                        {
                            find = true;
                        }
                        // Every Process object is disposed, whether it matched or not, to release
                        // its handle on each pass.
                        pr.Dispose();
                    }

                    if (find == false)
                    {
                        break;
                    }

                    

                    await System.Threading.Tasks.Task.Delay(1000);
                }
            }
        }
    }
}
