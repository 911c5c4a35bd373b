namespace FunctionButtons.Model
{
    // SKELETON (helper fb-exec replaces this file with DataLauncherElement.cs and DataLauncherFunction.cs)
    public class DataLauncherElement { public DataLauncherElement(string code, string description, string data, int sort) { } }
    public class DataLauncherFunction { public string Code { get; set; } public string Name { get; set; } public string File { get; set; } public string Args { get; set; } }
}
