using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Message boxes are read from the one open form, so no two tests may show them at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Microsoft.Sample.WCF.Tests
{
    /// <summary>
    /// Runs code that may show a message box and returns the box's caption and text (null when
    /// none was shown), closing it from a timer that ticks in the box's own message loop. Mono's
    /// box draws its text itself, so the text is read from its msgbox_text field.
    /// </summary>
    public static class MessageBoxes
    {
        static MessageBoxes()
        {
            // As in the example: no synchronization context that nothing pumps.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        public static string[] Read(Action showsBox)
        {
            string[] box = null;
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    if (Application.OpenForms.Count == 0) return;
                    Form form = Application.OpenForms[0];
                    box = new[] { form.Text, (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form) };
                    form.Close();
                };
                timer.Start();
                showsBox();
            }
            return box;
        }

        /// <summary>
        /// Returns what the call returns, failing (rather than waiting on a box) when it shows one.
        /// </summary>
        public static T AssertNone<T>(Func<T> call)
        {
            T result = default(T);
            Assert.Null(Read(() => result = call()));
            return result;
        }
    }
}
