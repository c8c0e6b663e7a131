using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace jp.RenneBex.runpathJunior.Tests
{
    /// <summary>
    /// ビルドした exe を利用者と同じく mono で起動し、画面のウィンドウ名と log.txt で確かめる
    /// </summary>
    public class ProgramTests
    {
        static readonly string ExeDir = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string LogPath = Path.Combine(ExeDir, "log.txt");

        static string Config(string converters, int delay = 3, bool balloon = false) =>
            "<configration><extention/>" + converters + "<message><delay>" + delay + "</delay><showas balloon=\""
            + balloon.ToString().ToLower() + "\"/></message></configration>";

        static string Rule(string from, string to) => "<converter><from>" + from + "</from><to>" + to + "</to></converter>";

        /// <summary>config.xml を置き、クリップボードを設定して exe を起動する</summary>
        static Process Start(string clipboard, string config)
        {
            string configPath = Path.Combine(ExeDir, "config.xml");
            if (config == null) File.Delete(configPath); else File.WriteAllText(configPath, config);
            var xclip = Process.Start(new ProcessStartInfo("xclip", "-selection clipboard") { UseShellExecute = false, RedirectStandardInput = true });
            xclip.StandardInput.Write(clipboard);
            xclip.StandardInput.Close();
            xclip.WaitForExit(5000);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(ExeDir, "runpathJunior.exe") + "\"") { UseShellExecute = false, WorkingDirectory = Path.GetTempPath() };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(start);
        }

        [Fact]
        public void J1_ConvertsClipboardInFileOrderAndOpensTarget()
        {
            string dir = Path.Combine(Path.GetTempPath(), "runpathJunior-j1");
            Directory.CreateDirectory(dir);
            string mark = Path.Combine(dir, "mark");
            File.Delete(mark);
            File.WriteAllText(Path.Combine(dir, "open.sh"), "#!/bin/sh\ntouch '" + mark + "'\n");
            Process.Start("chmod", "+x " + Path.Combine(dir, "open.sh")).WaitForExit();

            var program = Start(@"\\server\share\open.sh", Config(Rule(@"\\server\share", "@DIR@") + Rule("", "x") + Rule("@DIR@", dir)));

            Assert.True(program.WaitForExit(20000));
            for (int i = 0; i < 25 && !File.Exists(mark); i++) Thread.Sleep(200);
            Assert.True(File.Exists(mark));
        }
    }
}
