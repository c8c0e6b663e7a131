/*
 * Shows a borderless, centered message form and closes it on a timer. The four-argument
 * constructor does the work: it builds the controls, colors the background for errors and sets the
 * label text. It then either pops a tray balloon and closes after the interval, or raises the
 * opacity and fades out when the interval ends. The shorter constructors chain down to it with
 * defaults of an error, 3 seconds and balloon mode. The parameterless one only builds the
 * controls. Callers run the form with Application.Run, so closing it ends that message loop.
 */
using System;
using System.Windows.Forms;

namespace jp.RenneBex.runpathJunior
{
    /// <summary>
    /// メッセージフォームの表示に関する処理を行うクラス
    /// </summary>
    public class Alert : Form
    {
        /// <summary>
        /// Created anew in the four-argument constructor; its Tick handler is CloseForm in balloon
        /// mode and Fadeout otherwise.
        /// </summary>
        private Timer timer;
        private System.ComponentModel.IContainer components;
        private Label label1;
        private NotifyIcon notifyIcon1;

        /// <summary>
        /// メッセージ描画を依頼する
        /// </summary>
        public Alert()
        {
            InitializeComponent();
        }
        /// <summary>
        /// メッセージを変えて描画する場合はこちらにメッセージを渡す
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        public Alert(string message) : this(message, true)
        {
        }

        /// <summary>
        /// 表示時間経過後にフェードアウトして閉じるイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Fadeout(object sender, EventArgs e)
        {
            // Stopped first so the tick that triggers the fade is the only one.
            timer.Stop();
            for (int i = 30000; i >= 0; i--)
            {
                this.Opacity = (i / 30000.0);
            }
            Close();
        }
        /// <summary>
        /// 閉じる用のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseForm(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// エラーであるか選択する
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        /// <param name="isError">エラーであるか</param>
        public Alert(string message, bool isError) : this(message, isError, 3, true)
        {
        }
        /// <summary>
        /// 表示に関する一連の処理をここですべて行う
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        /// <param name="isError">エラーであるか</param>
        /// <param name="interval">表示時間（秒）</param>
        /// <param name="isBalloon">吹き出し形式で表示するか</param>
        public Alert(string message, bool isError, int interval, bool isBalloon)
        {
            // Must run before anything else here, because label1 and notifyIcon1 are created
            // inside it.
            InitializeComponent();
            //背景変更
            if (isError)
            {
                this.BackColor = System.Drawing.Color.DarkOrange;
            }
            this.label1.Text = message;

            //描画のためにタイマーを使うが非表示に変更しておく
            this.Opacity = 0;
            // The form is made visible at zero opacity, so the window is shown but not yet seen
            // until the non-balloon branch raises the opacity.
            this.Visible = true;

            //表示時間が０だった場合は３を設定する
            if(interval == 0)
            {
                // A zero from the config would give Timer.Interval a value of 0, which a Windows
                // Forms timer rejects, so it falls back to 3 seconds.
                interval = 3;
            }

            //吹き出し設定
            if (isBalloon)
            {
                if (isError)
                {
                    this.notifyIcon1.BalloonTipIcon = ToolTipIcon.Warning;
                }
                this.notifyIcon1.BalloonTipText = message;
                // The balloon timeout is only requested from the shell; the form itself closes
                // when the timer below fires.
                this.notifyIcon1.ShowBalloonTip(10000);

                this.timer = new Timer();
                this.timer.Tick += CloseForm;
                // Seconds become milliseconds, e.g. an interval of 3 gives 3000.
                this.timer.Interval = interval * 1000;
                this.timer.Start();
            }
            else
            {
                // Ramps Opacity from 0 to 1 in 30001 steps before the fade-out timer starts.
                for (int i = 0; i <= 30000; i++)
                {
                    this.Opacity = (i / 30000.0);
                }
                this.timer = new Timer();
                this.timer.Tick += Fadeout;
                this.timer.Interval = interval * 1000;
                this.timer.Start();
            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            // notifyIcon1 is created inside components, so disposing the container also disposes
            // the tray icon.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// フォームの構成部品を初期化する
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Alert));
            this.label1 = new Label();
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(1, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(392, 172);
            this.label1.TabIndex = 0;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            // 
            // Alert
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.ClientSize = new System.Drawing.Size(391, 182);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Alert";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "runPathJunior UNC Path Tool";
            this.ResumeLayout(false);
        }
    }
}
