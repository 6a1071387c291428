// Test helper: runs the real main window on one UI thread, with a stand-in board folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TellaLix.DemoBoards.DC2100A;
using TellaLix.DemoBoards.DC2100A.My;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DC2100A.Tests;

/// <summary>
/// Holds one test's board folder and main form; Run creates one per test on the shared thread and
/// disposes it afterwards.
/// </summary>
sealed class Rig : IDisposable
{
    /// <summary>
    /// Queued test bodies run one after another on the same thread, since WinForms controls must be
    /// used on the thread that created them.
    /// </summary>
    static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
    static Thread thread;

    // Runs a test body on the one UI thread that every window of every test lives on.
    public static void Run(Action<Rig> body, int boards = 1)
    {
        // The thread starts on first use. It is a background thread, so it does not keep the test
        // process alive, and it runs STA, which WinForms needs for dialogs such as the save
        // dialog.
        if (thread == null)
        {
            thread = new Thread(() => { foreach (Action a in queue.GetConsumingEnumerable()) a(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
        // The exception is caught on the UI thread and rethrown on the calling thread, with the
        // original kept as the inner exception.
        Exception failure = null;
        using var done = new ManualResetEventSlim();
        queue.Add(() =>
        {
            try
            {
                using var rig = new Rig(boards);
                body(rig);
            }
            catch (Exception ex) { failure = ex; }
            finally { done.Set(); }
        });
        // Blocks the xUnit thread until the body and the rig's Dispose have finished.
        done.Wait();
        if (failure != null) throw new Exception(failure.Message, failure);
    }

    public readonly string Usb;
    public string BoardPath => Path.Combine(Usb, "0000000001");
    public readonly D33001 Form;
    /// <summary>
    /// Length of the output file already returned by Sent.
    /// </summary>
    long outRead;

    // Boards 1, 2, ... are folders 0000000001, 0000000002, ...
    Rig(int boards)
    {
        // A fresh folder under temp for each test, so no board file carries over.
        Usb = Path.Combine(Path.GetTempPath(), "dc2100a-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Usb);
        for (int n = 1; n <= boards; n++) Plug(Path.Combine(Usb, n.ToString("D10")));
        // Set before the main form is fetched and shown.
        Environment.SetEnvironmentVariable("DC2100A_USB", Usb);
        // Deleting the error file makes ErrorLog hold only this test's entries.
        File.Delete(ErrorFile);
        Form = MyProject.Forms.D33001;
        Form.Show();
        // 200 ms of message pumping lets the form finish loading.
        Pump(200);
    }

    public static string ProgramFolder => Path.GetDirectoryName(typeof(D33001).Assembly.Location);
    public static string ErrorFile => Path.Combine(ProgramFolder, D33001.ERROR_FILE_NAME);

    // The error file as it stands, read beside the program that keeps it open.
    public static string ErrorLog()
    {
        // ReadWrite sharing lets the file open while the program writes to it, and OpenOrCreate
        // gives empty text when nothing was logged.
        using var stream = new FileStream(ErrorFile, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
        return new StreamReader(stream).ReadToEnd();
    }

    public static void Plug(string path)
    {
        Directory.CreateDirectory(path);
        // Each board folder starts with an empty in file.
        File.WriteAllText(Path.Combine(path, "in"), "");
    }

    // Appends what the board sends to its "in" file and waits until the program has read it all.
    public void Reply(string text, string path = null)
    {
        string input = Path.Combine(path ?? BoardPath, "in");
        File.AppendAllText(input, text);
        // A fixed wait of 150 ms plus 3 ms per character, so a 60-character reply pumps for 330
        // ms.
        Pump(150 + text.Length * 3);
    }

    // What the program wrote to the board since the last call.
    public string Sent(string path = null)
    {
        string output = Path.Combine(path ?? BoardPath, "out");
        if (!File.Exists(output)) return "";
        string all = File.ReadAllText(output);
        // If the file has become shorter than what was already read, Math.Min yields an empty
        // result instead of an exception, and outRead drops to the new length.
        string fresh = all.Substring((int)Math.Min(outRead, all.Length));
        outRead = all.Length;
        return fresh;
    }

    public void Pump(int ms)
    {
        var watch = Stopwatch.StartNew();
        // The do-while pumps at least once, even for 0 ms.
        do { Application.DoEvents(); Thread.Sleep(5); } while (watch.ElapsedMilliseconds < ms);
    }

    public bool WaitFor(Func<bool> condition, int ms = 3000)
    {
        var watch = Stopwatch.StartNew();
        // The condition is checked before pumping, so a true condition returns at once; it returns
        // false after ms, 3 s by default.
        while (!condition())
        {
            if (watch.ElapsedMilliseconds > ms) return false;
            Application.DoEvents();
            Thread.Sleep(5);
        }
        return true;
    }

    // Answers the next message box with the given result and hands back its text.
    public Func<string> Answer(DialogResult result)
    {
        string text = null;
        // A WinForms timer ticks on this thread even inside a message box's modal loop, so it has
        // to be armed before the call that shows the box.
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // The box is found by type name. Its text joins the child control texts with the
            // private msgbox_text field when that exists, and setting DialogResult closes it.
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
            if (box == null) return;
            timer.Stop();
            text = string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text)) + " " + GetText(box);
            box.DialogResult = result;
        };
        timer.Start();
        // Stops the timer in case no box appeared, returning null then.
        return () => { timer.Stop(); return text; };
    }

    // Answers the next file dialog with the given file name.
    public void SaveAs(string fileName)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // The save dialog's form is found by type name. Its editable plain ComboBox takes the
            // file name, and its Save button is clicked.
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
            if (dialog == null) return;
            timer.Stop();
            All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
            All(dialog).OfType<Button>().First(b => b.Text == "Save").PerformClick();
        };
        timer.Start();
    }

    /// <summary>
    /// Every descendant control, depth first.
    /// </summary>
    static IEnumerable<Control> All(Control parent) =>
        parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    static string GetText(Form box) =>
        box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(box) as string ?? "";

    public void Dispose()
    {
        // ToList copies OpenForms, since disposing forms changes it; every popup goes before the
        // main form closes.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            if (f != Form) f.Dispose();
        Form.Close();
        Form.Dispose();
        Pump(50);
        // A folder still in use is left behind.
        try { Directory.Delete(Usb, true); } catch (IOException) { }
    }
}
