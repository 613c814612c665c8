// Stand-in for the Visual Studio automation types (EnvDTE, EnvDTE80) that the product calls; not Visual Studio.
using System;
using System.Collections;
using System.Collections.Generic;

namespace EnvDTE
{
    /// <summary>
    /// DTE has no members here, and Windows, Solution and ExecuteCommand sit only on DTE2, while
    /// EnvDTE's real DTE carries them too.
    /// </summary>
    public interface DTE
    {
    }

    public interface Window
    {
        string Caption { get; set; }
        void Activate();
    }

    public interface Windows
    {
        Window Item(object index);
    }

    public interface Project
    {
        string Name { get; }
    }

    public interface Projects : IEnumerable
    {
        int Count { get; }
    }

    public interface _Solution
    {
        Projects Projects { get; }
        void Remove(Project proj);
    }

    public interface Solution : _Solution
    {
        void Open(string fileName);
    }

    public interface OutputWindowPane
    {
        string Name { get; }
        void OutputString(string text);
        void Clear();
        void Activate();
    }

    public interface OutputWindowPanes
    {
        OutputWindowPane Add(string name);
        OutputWindowPane Item(object index);
    }

    public interface OutputWindow
    {
        OutputWindowPanes OutputWindowPanes { get; }
    }
}

namespace EnvDTE80
{
    using EnvDTE;

    public interface ToolWindows
    {
        OutputWindow OutputWindow { get; }
    }

    public interface DTE2 : DTE
    {
        Windows Windows { get; }
        Solution Solution { get; }
        ToolWindows ToolWindows { get; }
        void ExecuteCommand(string commandName, string commandArgs = "");
    }
}
