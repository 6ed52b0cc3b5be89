namespace TestAIB
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.buttonTestDIO16 = new System.Windows.Forms.Button();
            this.textBoxMsg = new System.Windows.Forms.TextBox();
            this.buttonTestAI0 = new System.Windows.Forms.Button();
            this.buttonTestAI2 = new System.Windows.Forms.Button();
            this.checkBoxTestContinue = new System.Windows.Forms.CheckBox();
            this.timer1 = new System.Windows.Forms.Timer();
            this.checkBoxSound = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();

            // Test DIO16 button
            this.buttonTestDIO16.Location = new System.Drawing.Point(375, 23);
            this.buttonTestDIO16.Name = "buttonTestDIO16";
            this.buttonTestDIO16.Size = new System.Drawing.Size(81, 69);
            this.buttonTestDIO16.TabIndex = 0;
            this.buttonTestDIO16.Text = "Test DIO16";
            this.buttonTestDIO16.Click += new System.EventHandler(this.buttonTestDIO16_Click);

            // textBoxMsg
            this.textBoxMsg.Location = new System.Drawing.Point(14, 180);
            this.textBoxMsg.Name = "textBoxMsg";
            this.textBoxMsg.Size = new System.Drawing.Size(457, 23);
            this.textBoxMsg.TabIndex = 1;

            // Test AI0 ~ AI1 button
            this.buttonTestAI0.Location = new System.Drawing.Point(14, 23);
            this.buttonTestAI0.Name = "buttonTestAI0";
            this.buttonTestAI0.Size = new System.Drawing.Size(81, 69);
            this.buttonTestAI0.TabIndex = 2;
            this.buttonTestAI0.Text = "Test AI0-AI1";
            this.buttonTestAI0.Click += new System.EventHandler(this.buttonTestAI0_Click);

            // Test AI2 ~ AI3 button
            this.buttonTestAI2.Location = new System.Drawing.Point(14, 101);
            this.buttonTestAI2.Name = "buttonTestAI2";
            this.buttonTestAI2.Size = new System.Drawing.Size(81, 69);
            this.buttonTestAI2.TabIndex = 3;
            this.buttonTestAI2.Text = "Test AI2-AI3";
            this.buttonTestAI2.Click += new System.EventHandler(this.buttonTestAI2_Click);

            // Test Forever
            this.checkBoxTestContinue.Location = new System.Drawing.Point(358, 120);
            this.checkBoxTestContinue.Name = "checkBoxTestContinue";
            this.checkBoxTestContinue.Size = new System.Drawing.Size(113, 20);
            this.checkBoxTestContinue.TabIndex = 4;
            this.checkBoxTestContinue.Text = "Test forever";
            this.checkBoxTestContinue.CheckStateChanged += new System.EventHandler(this.checkBoxTestContinue_CheckStateChanged);

            // Timer
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);

            // Sound
            this.checkBoxSound.Checked = true;
            this.checkBoxSound.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSound.Location = new System.Drawing.Point(358, 146);
            this.checkBoxSound.Name = "checkBoxSound";
            this.checkBoxSound.Size = new System.Drawing.Size(113, 20);
            this.checkBoxSound.TabIndex = 5;
            this.checkBoxSound.Text = "Sound";

            // Form1
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(478, 214);
            this.Controls.Add(this.checkBoxSound);
            this.Controls.Add(this.checkBoxTestContinue);
            this.Controls.Add(this.buttonTestAI2);
            this.Controls.Add(this.buttonTestAI0);
            this.Controls.Add(this.textBoxMsg);
            this.Controls.Add(this.buttonTestDIO16);
            this.Name = "Form1";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button buttonTestDIO16;
        private System.Windows.Forms.TextBox textBoxMsg;
        private System.Windows.Forms.Button buttonTestAI0;
        private System.Windows.Forms.Button buttonTestAI2;
        private System.Windows.Forms.CheckBox checkBoxTestContinue;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.CheckBox checkBoxSound;
    }
}
