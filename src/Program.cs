/*
 * Reads config.xml from beside the executable and takes a single-line path from the clipboard. It
 * rewrites the path with each from/to rule and opens it with the shell if a file or directory of
 * that name exists. Each expected failure is reported through an Alert whose interval and balloon
 * mode come from the config's message element. Any exception shows a generic alert and then
 * appends a timestamped message and stack trace to log.txt.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace jp.RenneBex.runpathJunior
{
    static class Program
    {
        /// <summary>アプリケーションのメイン エントリ ポイントです。</summary>
        [STAThread]
        static void Main()
        {
            try
            {
            //ファイルオープン
            FileStream fs = new FileStream(Application.StartupPath + @"\\config.xml", FileMode.Open);

                //ファイルをXMLシリアライズし、ConverterListへとデータを格納
                var ser = new XmlSerializer(typeof(ConfigData));
                ConfigData config;
                // The using block closes the config file as soon as it is deserialized.
                using (fs) config = (ConfigData)ser.Deserialize(fs);

                int msgInterval = config.MsgConfig.Interval;
                bool isBalloon = config.MsgConfig.ShowAs.isBalloon;

                //クリップボードに文字列が無ければアラートを出して終了
                string path;
                string clipboardStr = Clipboard.GetText();
                if(clipboardStr != null && clipboardStr != string.Empty)
                {
                    // A carriage return means several lines were copied, so the text is not
                    // treated as one path.
                    if (clipboardStr.Contains('\r'))
                    {
                        Application.Run(new Alert("ファイルパスをコピーしてください。",true, msgInterval, isBalloon));
                        return; 
                    }
                    path = clipboardStr;
                }
                else
                {
                    Application.Run(new Alert("ファイル名をコピーしてください。", true, msgInterval, isBalloon));
                    return;
                }

                //コンバータパス置き換えリスト分ループ
                foreach (var converter in config.ConverterModels)
                {
                    // Rules apply in file order, each to the previous result, so "A"→"B" then
                    // "B"→"C" turns "A" into "C". An empty From is skipped because String.Replace
                    // rejects an empty search string.
                    if (converter.From != string.Empty)
                    {
                        path = path.Replace(converter.From, converter.To);
                    }
                }

                //文字列がファイルか確認
                if (File.Exists(path) || Directory.Exists(path))
                {
                    // Process.Start opens the path with its associated program, or opens the
                    // folder for a directory.
                    System.Diagnostics.Process.Start(path);
                }
                else
                {
                    Application.Run(new Alert("そのファイルは存在しません。", true, msgInterval, isBalloon));
                }

            }
            catch (Exception ex)
            {
                // Application.Run blocks until this alert closes, so the log line is written only
                // after that.
                Application.Run(new Alert("予期せぬエラーが発生しました。"));
                string errorlog = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") 
                                    + ex.Message + System.Environment.NewLine + ex.StackTrace 
                                    + System.Environment.NewLine;
                File.AppendAllText(Application.StartupPath + @"\log.txt", errorlog);
            }
        }
    }
}
