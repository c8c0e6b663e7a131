/*
 * Runs the built exe under mono end to end, the way a user would. Each test writes config.xml
 * beside the exe (or deletes it), puts text on the X clipboard with xclip and starts the program.
 * It then judges the result by window titles listed by xwininfo, by log.txt, or by a marker file
 * that a launched script creates. All tests share one config.xml, log.txt and clipboard, so the
 * assembly attribute turns parallel runs off.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
        /// <summary>
        /// The exe, config.xml and log.txt are all expected in the test output folder.
        /// </summary>
        static readonly string ExeDir = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string LogPath = Path.Combine(ExeDir, "log.txt");

        /// <summary>
        /// Element names are kept exactly as the program reads them, and converter rules go in in
        /// the given order; bool.ToString gives "True", so it is lowercased.
        /// </summary>
        static string Config(string converters, int delay = 3, bool balloon = false) =>
            "<configration><extention/>" + converters + "<message><delay>" + delay + "</delay><showas balloon=\""
            + balloon.ToString().ToLower() + "\"/></message></configration>";

        /// <summary>
        /// The values are inserted without XML escaping, so they must not contain '&lt;' or
        /// '&amp;'.
        /// </summary>
        static string Rule(string from, string to) => "<converter><from>" + from + "</from><to>" + to + "</to></converter>";

        /// <summary>config.xml を置き、クリップボードを設定して exe を起動する</summary>
        static Process Start(string clipboard, string config)
        {
            string configPath = Path.Combine(ExeDir, "config.xml");
            // Passing null deletes config.xml, so the program starts with no config at all.
            if (config == null) File.Delete(configPath); else File.WriteAllText(configPath, config);
            var xclip = Process.Start(new ProcessStartInfo("xclip", "-selection clipboard") { UseShellExecute = false, RedirectStandardInput = true });
            xclip.StandardInput.Write(clipboard);
            xclip.StandardInput.Close();
            // Waits at most 5 seconds for xclip, so the clipboard is set before the program
            // starts.
            xclip.WaitForExit(5000);
            // Starts in the temp folder, so the current directory is not the exe's folder.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(ExeDir, "runpathJunior.exe") + "\"") { UseShellExecute = false, WorkingDirectory = Path.GetTempPath() };
            // MONO_IOMAP=all lets mono resolve Windows-style backslash paths on Linux.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(start);
        }

        /// <summary>その名のウィンドウの数</summary>
        static int Windows(string name)
        {
            var start = new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8 };
            using (var p = Process.Start(start))
            {
                string tree = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // Counts tree lines that hold the quoted title, so one alert shown as two windows
                // counts as 2.
                return tree.Split('\n').Count(l => l.Contains("\"" + name + "\""));
            }
        }

        /// <summary>メッセージが画面に出るまで待ち、出てから 2 秒後のウィンドウ数を返す</summary>
        static int ShownFor2s(Process program, string message)
        {
            // Polls every 200 ms for up to 20 seconds.
            var until = DateTime.Now.AddSeconds(20);
            while (Windows(message) == 0 && DateTime.Now < until) Thread.Sleep(200);
            Assert.True(Windows(message) > 0, message + " was not shown");
            Thread.Sleep(2000);
            // Counts the windows 2 seconds after the alert appears, while it should still be
            // showing.
            int count = Windows(message);
            Assert.True(program.WaitForExit(20000));
            return count;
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

            // The first rule gives "@DIR@\open.sh", and the third gives "dir\open.sh". The mark
            // appears only if the rules run in file order around the empty-from rule.
            var program = Start(@"\\server\share\open.sh", Config(Rule(@"\\server\share", "@DIR@") + Rule("", "x") + Rule("@DIR@", dir)));

            Assert.True(program.WaitForExit(20000));
            // Opening may finish after the program exits, so this waits up to 25 × 200 ms = 5 s.
            for (int i = 0; i < 25 && !File.Exists(mark); i++) Thread.Sleep(200);
            Assert.True(File.Exists(mark));
        }

        [Theory]
        [InlineData("", "ファイル名をコピーしてください。")]
        [InlineData("a\r\nb", "ファイルパスをコピーしてください。")]
        public void J2_ClipboardWithoutOnePathAlerts(string clipboard, string message)
        {
            Assert.True(ShownFor2s(Start(clipboard, Config("")), message) > 0);
        }

        [Fact]
        public void J3_MissingConvertedPathAlerts()
        {
            // Converts to "/nonexistent\none", which does not exist.
            var program = Start(@"\\server\share\none", Config(Rule(@"\\server\share", "/nonexistent")));
            Assert.True(ShownFor2s(program, "そのファイルは存在しません。") > 0);
        }

        [Theory]
        [InlineData(null, "config.xml")]
        [InlineData("<configration><message><delay>x</delay></message></configration>", "XML")]
        public void J4_UnexpectedErrorAlertsAndLogs(string config, string logged)
        {
            // Deleting the log first means the Contains check only sees output from this run.
            File.Delete(LogPath);
            Assert.True(ShownFor2s(Start("x", config), "予期せぬエラーが発生しました。") > 0);
            Assert.Contains(logged, File.ReadAllText(LogPath));
        }

        [Theory]
        [InlineData(true, 2)]
        [InlineData(false, 1)]
        public void J5_AlertShownAsConfiguredForDelayZeroAsThreeSeconds(bool balloon, int windows)
        {
            // Delay 0 must still keep the alert up past the 2-second check; it shows as two
            // windows with balloon and one without.
            var program = Start("", Config("", 0, balloon));
            Assert.Equal(windows, ShownFor2s(program, "ファイル名をコピーしてください。"));
        }
    }
}
