// Starts the gun controller as the start command does: in a folder of its own that is its SD card,
// with COM1 and COM2 made by socat and the LCD shown by stubs/lcd; a button is a line on its input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace NetduinoLaserGame.Tests
{
    public sealed class Gun : IDisposable
    {
        /// <summary>
        /// Each gun gets a fresh folder, which is the working folder of every process it starts, so
        /// the socat links COM1 and COM2 and the program's SD files all land there.
        /// </summary>
        public readonly string Folder = Directory.CreateTempSubdirectory("gun").FullName;
        private readonly StringBuilder _lcd = new StringBuilder(), _tones = new StringBuilder();
        private readonly List<byte> _ir = new List<byte>();
        private readonly List<Process> _processes = new List<Process>();
        private readonly Process _irLink, _program;
        private int _seen;

        public Gun(bool startProgram = true)
        {
            var top = AppContext.BaseDirectory;
            // Climbs from the build output to the folder that holds stubs, where the LCD script
            // is.
            while (!Directory.Exists(Path.Combine(top, "stubs")))
                top = Path.GetDirectoryName(top);
            // COM1 is a pseudo-terminal joined to socat's standard input and output: bytes the
            // program writes come out on socat's output, and bytes written to socat's input reach
            // the program.
            _irLink = Start(null, "socat", "pty,link=COM1,raw,echo=0", "STDIO");
            Task.Run(() =>
            {
                var buffer = new byte[256];
                int count;
                // The link is read as raw bytes, not lines, because IR messages end in a carriage
                // return rather than a newline.
                while ((count = _irLink.StandardOutput.BaseStream.Read(buffer)) > 0)
                    lock (_ir) _ir.AddRange(buffer[..count]);
            });
            // COM2 runs one way into the LCD script, which sh gets as $0, and the lines the script
            // prints are what Shows searches.
            Start(_lcd, "sh", "-c", "socat -u pty,link=COM2,raw,echo=0 STDOUT | python3 \"$0\"", Path.Combine(top, "stubs", "lcd"));
            // Waits for both links so that they already exist when the program opens its ports.
            Until(() => File.Exists(Path.Combine(Folder, "COM1")) && File.Exists(Path.Combine(Folder, "COM2")), "the serial links");
            if (startProgram)
                _program = Start(_tones, "dotnet", Path.Combine(AppContext.BaseDirectory, "NetduinoLaserGame.dll"));
        }

        public string Lcd { get { lock (_lcd) return _lcd.ToString(); } }

        public string Tones { get { lock (_tones) return _tones.ToString(); } }

        public string Ir { get { lock (_ir) return Encoding.ASCII.GetString(_ir.ToArray()); } }

        /// <summary>
        /// On Linux backslashes are not separators, so this reads one file named \SD\game.log
        /// directly inside Folder.
        /// </summary>
        public string Log { get { return File.ReadAllText(Path.Combine(Folder, @"\SD\game.log")); } }

        public void Press(params string[] pins)
        {
            // Each pin goes on its own line, and the stub matches the line to a port's pin name
            // and fires a press and a release.
            foreach (var pin in pins)
                _program.StandardInput.WriteLine(pin);
            _program.StandardInput.Flush();
        }

        // Writes bytes into the IR link, as another gun's shot arrives.
        public void Receive(string message)
        {
            _irLink.StandardInput.Write(message);
            _irLink.StandardInput.Flush();
        }

        // Waits until the LCD shows these rows (the top one alone when bottom is null) after what
        // the last call found.
        public void Shows(string top, string bottom = null)
        {
            // For example, Shows("<-Start Game") looks for "LCD |<-Start Game    |\n", with each
            // row padded to 16 characters.
            var screen = "LCD |" + top.PadRight(16) + "|\n" + (bottom == null ? "" : "LCD |" + bottom.PadRight(16) + "|\n");
            Until(() => Lcd.IndexOf(screen, _seen, StringComparison.Ordinal) >= 0, screen);
            // Moves past the match, so a later call only finds screens written after it, and the
            // same screen expected twice needs two writes.
            _seen = Lcd.IndexOf(screen, _seen, StringComparison.Ordinal) + screen.Length;
        }

        public void Until(Func<bool> condition, string what)
        {
            for (var waited = 0; !condition(); waited += 50)
            {
                // Fails after 15 seconds of 50 ms polls and prints every output gathered so far.
                Assert.True(waited < 15000, "Waited for " + what + "\nLCD:\n" + Lcd + "\nTones:\n" + Tones + "\nIR: " + Ir);
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            // Kill(true) also ends child processes, such as the socat started under sh.
            foreach (var process in _processes)
                process.Kill(true);
            Directory.Delete(Folder, true);
        }

        private Process Start(StringBuilder output, string file, params string[] arguments)
        {
            var info = new ProcessStartInfo(file, arguments)
            {
                WorkingDirectory = Folder, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            var process = Process.Start(info);
            _processes.Add(process);
            if (output != null)
            {
                DataReceivedEventHandler append = (sender, line) => { if (line.Data != null) lock (output) output.Append(line.Data).Append('\n'); };
                process.OutputDataReceived += append;
                process.ErrorDataReceived += append;
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }
            return process;
        }
    }
}
