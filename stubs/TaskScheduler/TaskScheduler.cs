// Stand-in for the TaskScheduler NuGet package (Windows' Task Scheduler): a registered task is a file
// of Name=Value lines, named after the task, in Tasks under the temp folder; stubs/schtasks runs it.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskLogonType { InteractiveToken }

    public enum TaskRunLevel { LUA }

    public class Task { }

    public class TaskService : IDisposable
    {
        public TaskFolder RootFolder { get; } = new TaskFolder();

        public Task GetTask(string name) => File.Exists(TaskFolder.FileOf(name)) ? new Task() : null;

        public TaskDefinition NewTask() => new TaskDefinition();

        public void Dispose() { }
    }

    public class TaskFolder
    {
        internal static string FileOf(string name) => Path.Combine(Path.GetTempPath(), "Tasks", name);

        /// <summary>
        /// The exceptionOnNotExists flag is ignored in this stub, and File.Delete gives no error
        /// for a missing file, unlike the library, which throws for a missing task when the flag is
        /// true.
        /// </summary>
        public void DeleteTask(string name, bool exceptionOnNotExists) => File.Delete(FileOf(name));

        public void RegisterTaskDefinition(string name, TaskDefinition td)
        {
            List<string> lines = new List<string>();
            foreach (ExecAction action in td.Actions)
            {
                lines.Add("Path=" + action.Path);
                lines.Add("Arguments=" + action.Arguments);
            }
            lines.Add("Description=" + td.RegistrationInfo.Description);
            lines.Add("UserId=" + td.Principal.UserId);
            lines.Add("LogonType=" + td.Principal.LogonType);
            lines.Add("RunLevel=" + td.Principal.RunLevel);
            lines.Add("DisallowStartIfOnBatteries=" + td.Settings.DisallowStartIfOnBatteries);
            lines.Add("StopIfGoingOnBatteries=" + td.Settings.StopIfGoingOnBatteries);
            Directory.CreateDirectory(Path.GetDirectoryName(FileOf(name)));
            File.WriteAllLines(FileOf(name), lines);
        }
    }

    public class TaskDefinition
    {
        public Registration RegistrationInfo { get; } = new Registration();
        public Principal Principal { get; } = new Principal();
        public List<ExecAction> Actions { get; } = new List<ExecAction>();
        public TaskSettings Settings { get; } = new TaskSettings();
    }

    public class Registration
    {
        public string Description { get; set; }
    }

    public class Principal
    {
        public string UserId { get; set; }
        public TaskLogonType LogonType { get; set; }
        public TaskRunLevel RunLevel { get; set; }
    }

    public class TaskSettings
    {
        public bool DisallowStartIfOnBatteries { get; set; }
        public bool StopIfGoingOnBatteries { get; set; }
    }

    public class ExecAction
    {
        /// <summary>
        /// This stub drops workingDirectory, unlike the library's ExecAction, which keeps it as
        /// WorkingDirectory.
        /// </summary>
        public ExecAction(string path, string arguments, string workingDirectory)
        {
            Path = path;
            Arguments = arguments;
        }

        public string Path { get; }
        public string Arguments { get; }
    }
}
