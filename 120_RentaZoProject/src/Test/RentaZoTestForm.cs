/*
 * Manual test harnesses for UI and remoting pieces. ProgressFormTest runs a scripted series of
 * coloured log edits on a background worker that has a progress form, and pauses between steps so
 * each change stays on screen. MonitoringClientTestJob plugs a start step into a server-job
 * monitoring base class. MTTestForm is a one-button form. PopulateDiscussionDbUserControl starts a
 * remote job that fills a test discussion database from five numeric inputs, then polls the job's
 * status every two seconds on a UI timer until the server reports it finished.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Controls;
using RentaZo.Controls.Async;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Discussion;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Utils.Gui;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Test
{
    /// <summary>
    /// The constructor is private, so instances come only from Test1.
    /// </summary>
    class ProgressFormTest : AsyncProcessingBase
    {
        private ProgressFormTest(Form ownerForm) : base(ownerForm)
        {
            
        }
        /// <summary>
        /// Builds a worker bound to the owner form and hands its test1 method to
        /// execInBackgroundWithProgress with the caption "test1". test1 then writes to the
        /// inherited progressForm.
        /// </summary>
        public static void Test1(Form ownerForm)
        {
            ProgressFormTest worker = new ProgressFormTest(ownerForm);
            worker.execInBackgroundWithProgress(new SimpleProcessingDelegate(worker.test1), "test1");
        }

        /// <summary>
        /// The steps run in order: nine appended lines in three colours, then append-wait-replace
        /// pairs for SetLastLineText, then line inserts, with sleeps so each state can be seen
        /// before the next call.
        /// </summary>
        private void test1()
        {
            progressForm.AppendLine("Fekete1");
            progressForm.AppendLine("Fekete2");
            progressForm.AppendLine("Fekete3");
            progressForm.AppendLine("Kék1", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.BLUE));
            progressForm.AppendLine("Kék2", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.BLUE));
            progressForm.AppendLine("Kék3", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.BLUE));
            progressForm.AppendLine("Piros1", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.RED));
            progressForm.AppendLine("Piros2", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.RED));
            progressForm.AppendLine("Piros3", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.RED));

            // Each pair appends a line, waits one second, then calls SetLastLineText, which shows
            // whether the latest line is rewritten rather than a new one added.
            progressForm.AppendLine("Fekete");
            Thread.Sleep(1000);
            progressForm.SetLastLineText("Fekete 1");

            progressForm.AppendLine("Kék", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.BLUE));
            Thread.Sleep(1000);
            progressForm.SetLastLineText("Kék 1", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.BLUE));

            // This line is appended without a colour and rewritten with red three seconds later,
            // so the check covers a colour change as well as a text change.
            progressForm.AppendLine("Fekete, de piros lesz");
            Thread.Sleep(3000);
            progressForm.SetLastLineText("Piros 1", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.RED));

            Thread.Sleep(3000);

            // Two InsertLineBeforeLast calls follow the append of "Fekete2", so the check covers
            // how consecutive inserts are placed relative to the current last line.
            progressForm.AppendLine("");
            progressForm.AppendLine("Fekete2");
            progressForm.InsertLineBeforeLast("Fekete0", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.BLACK));
            progressForm.InsertLineBeforeLast("Piros1", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.RED));

            progressForm.AppendLine("OKLine1");
            progressForm.AppendLine("OKLine2");
            // The Safe variant is called between appends and again with the same texts warn1 and
            // warn2, so repeated text is exercised.
            progressForm.SafeInsertLineBeforeLast("warn1", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.BLUE));

            Thread.Sleep(1000);

            progressForm.SafeInsertLineBeforeLast("warn2", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.BLUE));
            progressForm.AppendLine("_OKLine1");
            progressForm.AppendLine("_OKLine2");
            progressForm.SafeInsertLineBeforeLast("warn1", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.BLUE));
            progressForm.SafeInsertLineBeforeLast("warn2", JobProgressLogHelper.GetDrawingColor(ProgressLogColor.BLUE));

            Thread.Sleep(1000);

            // Calls SetLastLineText without a colour argument; the five-second sleep after it
            // delays the end of the background method.
            progressForm.SetLastLineText("_OKLine22");
            
            Thread.Sleep(5000);
        }

        
    }

    /// <summary>
    /// Passes the server address and true to the monitoring base, with the progress form type as
    /// the generic argument.
    /// </summary>
    class MonitoringClientTestJob
        : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        public MonitoringClientTestJob(string serverAddress)
            : base(serverAddress, true)
        {
        }

        /// <summary>
        /// Asks the remoting factory for a translation memory manager at serverUrl with BUGCATCH
        /// behaviour, then returns the base class's serverJobId as the job to monitor.
        /// </summary>
        protected override Guid startServerJob()
        {
            IServerTranslationMemoryManager mngr = RemotingObjectFactory.GetServerTranslationMemoryManager(serverUrl, Common.Remoting.RemotingGuiBehavior.BUGCATCH);
            return serverJobId;
        }
    }
    

    [NonLocalized]
    public class MTTestForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnMTMtest;

        public MTTestForm()
        {
            InitializeComponent();
        }

        private void btnMTMtest_Click(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnMTMtest = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnMTMtest
            // 
            this.btnMTMtest.Location = new System.Drawing.Point(13, 13);
            this.btnMTMtest.Name = "btnMTMtest";
            this.btnMTMtest.Size = new System.Drawing.Size(119, 27);
            this.btnMTMtest.TabIndex = 0;
            this.btnMTMtest.Text = "MTManager.Test()";
            this.btnMTMtest.UseVisualStyleBackColor = true;
            this.btnMTMtest.Click += new System.EventHandler(this.btnMTMtest_Click);
            // 
            // MTTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(357, 200);
            this.Controls.Add(this.btnMTMtest);
            this.Name = "MTTestForm";
            this.Text = "MTTestForm";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// The Project, Document, Termbase and User value labels and the log box are laid out but never
    /// written by the shown handlers; only labMessage shows progress.
    /// </summary>
    [NonLocalized]
    public class PopulateDiscussionDbUserControl : UserControl
    {
        /// <summary>
        /// Stays null when the constructor runs at design time.
        /// </summary>
        IServerDiscussionManager discussionManager;
        /// <summary>
        /// Guid.Empty until Start is clicked; the timer polls this job.
        /// </summary>
        Guid jobID = Guid.Empty;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbLog;
        private System.Windows.Forms.Button bStart;
        private System.Windows.Forms.Label lbProjectNum;
        private System.Windows.Forms.Label labDocNum;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labTbNum;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labUser;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label labMessage;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown numTopic;
        private System.Windows.Forms.NumericUpDown numMinNotes;
        private System.Windows.Forms.NumericUpDown numMaxNotes;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numGroupItems;
        private System.Windows.Forms.NumericUpDown numForum;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button button1;

        public PopulateDiscussionDbUserControl()
        {
            InitializeComponent();

            // The designer check keeps design-time construction from opening a remoting
            // connection. At run time the control connects to localhost.
            if (!DesignHelper.IsDesigning())
            {
                discussionManager = RemotingObjectFactory.GetDiscussionManager("localhost", Common.Remoting.RemotingGuiBehavior.BUGCATCH);
            }
        }

        private void PopulateDiscussionDbUserControl_Load(object sender, EventArgs e)
        {
            // The timer is set up here but started only by Start. The Tick handler is attached in
            // Load.
            timer.Interval = 2000;
            timer.Tick += timer_Tick;
        }

        private void bStart_Click(object sender, EventArgs e)
        {
            // The five inputs are cast to int in the order forum, topic, min notes, max notes,
            // group items. Each NumericUpDown has a maximum of 1000000, so the cast fits. Start is
            // disabled until the job finishes so only one job is polled, and the label reads "0/0"
            // until the first tick two seconds later.
            jobID = discussionManager.BeginPopulateTestDb(new PopulateTestDbParam((int)numForum.Value, (int)numTopic.Value, (int)numMinNotes.Value, (int)numMaxNotes.Value, (int)numGroupItems.Value));
            bStart.Enabled = false;
            labMessage.Text = "0/0";
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // A remote call on the UI thread every tick.
            JobInfo inf = discussionManager.GetPopulateTestDbStatus(jobID);

            // On finish the timer stops and Start is enabled again, and the label still shows the
            // final counts. For example, CurrentGlobalProgress 3 and CurrentProgress 40 display as
            // "3/40".
            if (inf.IsExecutionFinished)
            {
                timer.Stop();
                bStart.Enabled = true;
            }

            labMessage.Text = string.Format("{0}/{1}", inf.CurrentGlobalProgress, inf.CurrentProgress);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Sends twelve fixed topic IDs to ListNotesOfTopics.
            List<Guid> topicIDs = new List<Guid>() { new Guid("0F9F1532-9113-4B2B-967A-00273088B6AF"), new Guid("D9A65FD9-6AE3-4B9E-A822-00324E857943"), new Guid("0928741C-D7B2-4FA6-9B49-0044C37104F5"), new Guid("823B5967-AAF9-4958-A490-004A46ACE542"), new Guid("BED46D6D-15BB-4F07-89CB-004F57C299F0"), new Guid("258EF8A0-D9FA-46D0-895F-0059611F291F"), new Guid("8041A528-CAC7-4C0F-8F13-005BB51E98F1"), new Guid("585B3EB8-0783-4C92-810C-006281F20045"), new Guid("974D8D5B-7CAA-4D0D-B027-007E343445D4"), new Guid("B49BA002-B9A4-40AE-B427-0084CC60ACC9"), new Guid("A878040B-6A83-493B-A716-008915DFC37B"), new Guid("B2009283-76B1-4E8B-BB2A-008B5EFB640E") };

            Dictionary<Guid, List<NoteEntry>> res = discussionManager.ListNotesOfTopics(topicIDs);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is created in a field initializer rather than added to components, so
                // it is stopped and disposed here separately from the components container.
                timer.Stop();
                timer.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.bStart = new System.Windows.Forms.Button();
            this.lbProjectNum = new System.Windows.Forms.Label();
            this.labDocNum = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labTbNum = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labUser = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.labMessage = new System.Windows.Forms.Label();
            this.bCancel = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.numTopic = new System.Windows.Forms.NumericUpDown();
            this.numMinNotes = new System.Windows.Forms.NumericUpDown();
            this.numMaxNotes = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.numGroupItems = new System.Windows.Forms.NumericUpDown();
            this.numForum = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numTopic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinNotes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxNotes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGroupItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numForum)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(25, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Project num";
            // 
            // tbLog
            // 
            this.tbLog.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbLog.Location = new System.Drawing.Point(25, 189);
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.Size = new System.Drawing.Size(587, 124);
            this.tbLog.TabIndex = 1;
            // 
            // bStart
            // 
            this.bStart.Location = new System.Drawing.Point(25, 122);
            this.bStart.Name = "bStart";
            this.bStart.Size = new System.Drawing.Size(123, 23);
            this.bStart.TabIndex = 2;
            this.bStart.Text = "Start";
            this.bStart.UseVisualStyleBackColor = true;
            this.bStart.Click += new System.EventHandler(this.bStart_Click);
            // 
            // lbProjectNum
            // 
            this.lbProjectNum.AutoSize = true;
            this.lbProjectNum.Location = new System.Drawing.Point(134, 27);
            this.lbProjectNum.Name = "lbProjectNum";
            this.lbProjectNum.Size = new System.Drawing.Size(35, 13);
            this.lbProjectNum.TabIndex = 3;
            this.lbProjectNum.Text = "label2";
            // 
            // labDocNum
            // 
            this.labDocNum.AutoSize = true;
            this.labDocNum.Location = new System.Drawing.Point(134, 47);
            this.labDocNum.Name = "labDocNum";
            this.labDocNum.Size = new System.Drawing.Size(35, 13);
            this.labDocNum.TabIndex = 5;
            this.labDocNum.Text = "label2";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(25, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(79, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Document num";
            // 
            // labTbNum
            // 
            this.labTbNum.AutoSize = true;
            this.labTbNum.Location = new System.Drawing.Point(134, 67);
            this.labTbNum.Name = "labTbNum";
            this.labTbNum.Size = new System.Drawing.Size(35, 13);
            this.labTbNum.TabIndex = 7;
            this.labTbNum.Text = "label2";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(25, 67);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Termbase num";
            // 
            // labUser
            // 
            this.labUser.AutoSize = true;
            this.labUser.Location = new System.Drawing.Point(134, 87);
            this.labUser.Name = "labUser";
            this.labUser.Size = new System.Drawing.Size(35, 13);
            this.labUser.TabIndex = 9;
            this.labUser.Text = "label2";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(25, 87);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(52, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "User num";
            // 
            // labMessage
            // 
            this.labMessage.AutoSize = true;
            this.labMessage.Location = new System.Drawing.Point(25, 163);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new System.Drawing.Size(64, 13);
            this.labMessage.TabIndex = 10;
            this.labMessage.Text = "labMessage";
            // 
            // bCancel
            // 
            this.bCancel.Location = new System.Drawing.Point(154, 122);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(123, 23);
            this.bCancel.TabIndex = 11;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(257, 67);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(79, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "Max notes num";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(257, 47);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(76, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "Min notes num";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(257, 27);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(57, 13);
            this.label8.TabIndex = 12;
            this.label8.Text = "Topic num";
            // 
            // numTopic
            // 
            this.numTopic.Location = new System.Drawing.Point(388, 25);
            this.numTopic.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numTopic.Name = "numTopic";
            this.numTopic.Size = new System.Drawing.Size(108, 20);
            this.numTopic.TabIndex = 16;
            // 
            // numMinNotes
            // 
            this.numMinNotes.Location = new System.Drawing.Point(388, 45);
            this.numMinNotes.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numMinNotes.Name = "numMinNotes";
            this.numMinNotes.Size = new System.Drawing.Size(108, 20);
            this.numMinNotes.TabIndex = 17;
            // 
            // numMaxNotes
            // 
            this.numMaxNotes.Location = new System.Drawing.Point(388, 65);
            this.numMaxNotes.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numMaxNotes.Name = "numMaxNotes";
            this.numMaxNotes.Size = new System.Drawing.Size(108, 20);
            this.numMaxNotes.TabIndex = 18;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(257, 87);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(86, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Group items num";
            // 
            // numGroupItems
            // 
            this.numGroupItems.Location = new System.Drawing.Point(388, 85);
            this.numGroupItems.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numGroupItems.Name = "numGroupItems";
            this.numGroupItems.Size = new System.Drawing.Size(108, 20);
            this.numGroupItems.TabIndex = 19;
            // 
            // numForum
            // 
            this.numForum.Location = new System.Drawing.Point(388, 104);
            this.numForum.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numForum.Name = "numForum";
            this.numForum.Size = new System.Drawing.Size(108, 20);
            this.numForum.TabIndex = 21;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(257, 106);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(59, 13);
            this.label9.TabIndex = 20;
            this.label9.Text = "Forum num";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(519, 122);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(123, 23);
            this.button1.TabIndex = 22;
            this.button1.Text = "Test (dont press)";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // PopulateDiscussionDbUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.numForum);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.numGroupItems);
            this.Controls.Add(this.numMaxNotes);
            this.Controls.Add(this.numMinNotes);
            this.Controls.Add(this.numTopic);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.labMessage);
            this.Controls.Add(this.labUser);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.labTbNum);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.labDocNum);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lbProjectNum);
            this.Controls.Add(this.bStart);
            this.Controls.Add(this.tbLog);
            this.Controls.Add(this.label1);
            this.Name = "PopulateDiscussionDbUserControl";
            this.Size = new System.Drawing.Size(645, 335);
            this.Load += new System.EventHandler(this.PopulateDiscussionDbUserControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numTopic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinNotes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxNotes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGroupItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numForum)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
