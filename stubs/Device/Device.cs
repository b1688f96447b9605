// A stand-in device: it starts the activity marked MainLauncher, then reads the user's actions,
// one a line (tap ID, pick ID N, answer TEXT, back), and prints the screen after each.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Views;
using Android.Widget;
using Stubs;

public static class Device
{
    public static void Main() => Run(Console.In, Console.Out);

    public static void Run(TextReader input, TextWriter output)
    {
        Host.Out = output;
        Host.Input = input.ReadLine;
        Host.Stack.Clear();
        Host.App = Assembly.Load("App");
        Host.Launch(Host.App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
        Print();
        string line;
        while (Host.Stack.Count > 0 && (line = input.ReadLine()) != null)
        {
            var top = Host.Stack[^1];
            var words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1] : "";
            var view = top.Views.FirstOrDefault(v => v.Name == argument.Split(' ')[0]);
            if (top.Dialog != null && words[0] != "answer")
            {
                output.WriteLine("a dialog is open: answer it");
                continue;
            }
            switch (words[0])
            {
                case "tap":
                    view?.Tap();
                    break;
                case "pick":
                    (view as AdapterView)?.Pick(int.Parse(argument.Split(' ').Last()));
                    break;
                case "answer":
                    top.Dialog?.Answer(argument);
                    break;
                case "back":
                    top.Finish();
                    break;
                default:
                    output.WriteLine("actions: tap ID, pick ID N, answer TEXT, back");
                    continue;
            }
            Print();
        }
    }

    static void Print()
    {
        if (Host.Stack.Count == 0)
        {
            Host.Out.WriteLine("== no activity left");
            return;
        }
        var top = Host.Stack[^1];
        Host.Out.WriteLine("== " + top.GetType().Name);
        foreach (View view in top.Views)
        {
            Host.Out.WriteLine(view.Name + ": " + view.Shows + (view.Visibility != ViewStates.Visible ? " (hidden)" : "") + (view.Enabled ? "" : " (disabled)"));
        }
        if (top.Dialog != null)
        {
            Host.Out.WriteLine("dialog " + top.Dialog.Title + ": " + top.Dialog.Message + " [" + string.Join("] [", top.Dialog.Buttons.Keys) + "]");
        }
    }
}
