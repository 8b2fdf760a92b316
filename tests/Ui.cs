using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belveza.Parsers.Expressions.Tests
{
    /// <summary>
    /// Runs test bodies on one thread that owns every window, and answers the dialogs a test
    /// opens: message boxes are read and closed, input boxes get the next queued answer, and any
    /// other dialog goes to OnDialog on each tick while it is open.
    /// </summary>
    internal static class Ui
    {
        private static readonly BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
        public static readonly List<string> Messages = new List<string>();
        public static readonly Queue<string> Answers = new Queue<string>();
        public static Action<Form> OnDialog;

        static Ui()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in m_queue.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action body)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                m_queue.Add(() =>
                {
                    Messages.Clear();
                    Answers.Clear();
                    OnDialog = null;
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                    timer.Tick += (s, e) => AnswerDialogs();
                    timer.Start();
                    try
                    {
                        body();
                    }
                    catch (Exception err)
                    {
                        error = err;
                    }
                    timer.Dispose();
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        form.Dispose();
                    }
                    done.Set();
                });
                Assert.True(done.Wait(TimeSpan.FromMinutes(2)), "the test body did not end");
            }
            if (error != null)
            {
                throw new TargetInvocationException(error.Message, error);
            }
        }

        private static void AnswerDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
            {
                Control message = form.Controls.Find("lblMessage", true).FirstOrDefault();
                Control input = form.Controls.Find("txtInput", true).FirstOrDefault();
                if (message != null)
                {
                    Messages.Add(message.Text);
                    form.DialogResult = DialogResult.OK;
                }
                else if (input != null)
                {
                    bool answered = Answers.Count > 0;
                    input.Text = answered ? Answers.Dequeue() : string.Empty;
                    form.DialogResult = answered ? DialogResult.OK : DialogResult.Cancel;
                }
                else if (OnDialog != null)
                {
                    // Run from the message loop, not this tick, so that a box the handler opens is answered.
                    form.BeginInvoke(OnDialog, form);
                }
            }
        }

        public static ExpressionProperty Prop(string name, object value)
        {
            return new ExpressionProperty { Name = name, Value = value };
        }

        /// <summary>Shows the form and lets it handle its pending messages.</summary>
        public static void Show(Form form)
        {
            form.Show();
            Application.DoEvents();
        }

        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Clicks a menu or status bar item of the form by its field name.</summary>
        public static void Click(object owner, string name)
        {
            Get<DevExpress.XtraBars.BarItem>(owner, name).PerformClick();
            Application.DoEvents();
        }
    }
}
