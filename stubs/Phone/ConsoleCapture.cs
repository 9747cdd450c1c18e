// Stands in for the phone: Xamarin.Forms platform services, the screen as text, touches as typed commands.
// This file is the phone's log: what the app writes to the console (an address opened in the browser, a logged
// exception) is taken off the console and shown under the screen.
using System;
using System.IO;
using System.Text;

namespace Phone
{
    /// <summary>
    /// Replaces Console.Out while the phone runs: each whole line that the app writes on the phone's main thread goes
    /// to the phone's screen; any other line goes on to the writer it replaced.
    /// </summary>
    public sealed class ConsoleCapture : TextWriter
    {
        private readonly TextWriter previous;
        private readonly Func<bool> isApp;
        private readonly Action<string> line;
        private readonly StringBuilder pending = new StringBuilder();

        public ConsoleCapture(Func<bool> isApp, Action<string> line)
        {
            this.isApp = isApp;
            this.line = line;
            previous = Console.Out;
            Console.SetOut(this);
        }

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value)
        {
            if (!isApp())
            {
                previous.Write(value);
                return;
            }
            string done = null;
            lock (pending)
            {
                if (value == '\n')
                {
                    done = pending.ToString().TrimEnd('\r');
                    pending.Clear();
                }
                else
                {
                    pending.Append(value);
                }
            }
            if (done != null)
            {
                line(done);
            }
        }

        public override void Write(string value)
        {
            if (!isApp())
            {
                previous.Write(value);
                return;
            }
            foreach (var c in value ?? "")
            {
                Write(c);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Console.SetOut(previous);
            }
            base.Dispose(disposing);
        }
    }
}
