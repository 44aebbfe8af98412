using System;
using System.IO;
using System.Text;

namespace Dorlezo.Util
{
    /// <summary>
    /// Once PrepareEvents has run, each line the core writes to Console.Out or Console.Error is
    /// raised on onOut or onError.
    /// </summary>
    public static class DebugLogWriter
    {
        public static event Action<string> onOut;
        public static event Action<string> onError;

        public static void PrepareEvents()
        {
            Console.SetOut(new EventWriter(s => { var handler = onOut; if (handler != null) handler(s); }));
            Console.SetError(new EventWriter(s => { var handler = onError; if (handler != null) handler(s); }));
        }

        private class EventWriter : TextWriter
        {
            private readonly Action<string> m_line;
            private readonly StringBuilder m_buffer = new StringBuilder();

            public EventWriter(Action<string> line)
            {
                m_line = line;
            }

            public override Encoding Encoding { get { return Encoding.UTF8; } }

            public override void Write(char value)
            {
                if (value == '\n')
                {
                    string line = m_buffer.ToString().TrimEnd('\r');
                    m_buffer.Clear();
                    m_line(line);
                }
                else
                {
                    m_buffer.Append(value);
                }
            }
        }
    }
}
