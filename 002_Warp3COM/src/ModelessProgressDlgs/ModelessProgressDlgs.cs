/*
 * Shows a modeless progress window that a long-running loop on the UI thread can update and poll
 * for cancellation. CProgressDlg owns at most one CSimpleProgressDlg form at a time. Show closes
 * any previous form, builds a new one and restores the position saved by the last Close. Each
 * update call is ignored when no form is open; otherwise it forwards to the form and then calls
 * Application.DoEvents, so the window repaints and a Cancel click is handled while the caller
 * keeps working. Cancellation is not an event: the button sets a flag that the caller must poll
 * through IsCancelPressed.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ModelessProgressDlgs
{
	/// <summary>
	/// Form with a read-only status text box, a progress bar and a Cancel button. It keeps no state
	/// beyond its controls and the cancel flag.
	/// </summary>
	internal class CSimpleProgressDlg : Form
	{
		private System.Windows.Forms.Button UserCancelButton;
		private System.Windows.Forms.ProgressBar ProgressBar;
		private System.Windows.Forms.TextBox StatusText;
		private System.ComponentModel.IContainer components = null;

		public CSimpleProgressDlg()
		{
			InitializeComponent();

            // With Minimum 0 and Step 1, each StepProgressBar adds one, so a maximum of N is
            // filled after N steps.
            this.ProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ProgressBar.Minimum = 0;
            this.ProgressBar.Step = 1;
        }

		public void EnableCancelButton(bool enabCancelButton)
		{
			UserCancelButton.Enabled = enabCancelButton;
		}

		public void SetProgressBarMaximum(int maximum)
		{
			ProgressBar.Maximum = maximum;
		}

		public void AppendStatusText(String newText)
		{
            StatusText.AppendText(newText);
		}
		        
		/// <summary>
		/// Clearing first turns the append path into a replace, so both public text methods share
		/// one write route.
		/// </summary>
		public void SetStatusText(String newText)
		{
			StatusText.Clear();
			AppendStatusText(newText);
		}

		public void StepProgressBar()
		{
			ProgressBar.PerformStep();
		}
		
		public void SetProgressBar(int value)
		{
			ProgressBar.Value = value;
		}
		
		/// <summary>
		/// Set only by the button's Click handler and never reset. Each Show builds a new form, so
		/// every showing starts with the flag cleared.
		/// </summary>
		public bool bCancelPressed = false;
		private void UserCancelButton_Click(object sender, EventArgs e)
		{
			bCancelPressed = true;
		}

		public bool IsCancelPressed()
		{
			return bCancelPressed;
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			UserCancelButton = new System.Windows.Forms.Button();
			ProgressBar = new System.Windows.Forms.ProgressBar();
			StatusText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// UserCancelButton
			// 
			UserCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			UserCancelButton.Location = new System.Drawing.Point(103, 156);
			UserCancelButton.Name = "UserCancelButton";
			UserCancelButton.Size = new System.Drawing.Size(75, 23);
			UserCancelButton.TabIndex = 0;
			UserCancelButton.Text = "Cancel";
			UserCancelButton.UseVisualStyleBackColor = true;
			UserCancelButton.Click += new EventHandler(this.UserCancelButton_Click);
			// 
			// ProgressBar
			// 
			ProgressBar.Location = new System.Drawing.Point(12, 127);
			ProgressBar.Name = "ProgressBar";
			ProgressBar.Size = new System.Drawing.Size(251, 23);
			ProgressBar.TabIndex = 2;
			// 
			// StatusText
			// 
			StatusText.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            StatusText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			StatusText.Location = new System.Drawing.Point(12, 13);
			StatusText.Multiline = true;
			StatusText.Name = "StatusText";
			StatusText.ReadOnly = true;
			StatusText.Size = new System.Drawing.Size(251, 108);
			StatusText.TabIndex = 3;
			// 
			// SimpleProgressDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(275, 183);
			this.Controls.Add(StatusText);
			this.Controls.Add(ProgressBar);
			this.Controls.Add(UserCancelButton);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SimpleProgressDlg";
			this.Text = "ProgressDlg";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
    
	public class CProgressDlg
	{
		CSimpleProgressDlg dlgForm = null;

        public string preTitle = "";        

        public CProgressDlg()
		{
			dlgForm = null;
		}
		
        /// <summary>
        /// Runs only if the wrapper is collected while a form is still open. Any exception from
        /// Close is written to Trace so it does not leave the finalizer.
        /// </summary>
        ~CProgressDlg()
		{
            try
            {
                if (dlgForm != null)
                {
                    dlgForm.Close();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("the progress dialog encountered an exception: " + ex.Message);
            }
        }

		/// <summary>
		/// Screen position captured by Close and reused by the next Show, so a sequence of progress
		/// phases appears in one place.
		/// </summary>
		private int lastTop=0;
		private int lastLeft=0;
		
		public void Show(String titleText, bool enableCancelButton, int totalStepsInProgressBar)
		{
				Close();
				dlgForm = new CSimpleProgressDlg();
            
                if (dlgForm != null)
                {
                    dlgForm.Show();

                    // Position is restored only when both saved coordinates are nonzero. On the
                    // first Show both are 0, so the default placement is kept; a window closed at
                    // x = 0 or y = 0 is not restored either.
                    if (!(lastTop == 0 || lastLeft == 0))
                    {
                        dlgForm.Top = lastTop;
                        dlgForm.Left = lastLeft;
                    }

                    dlgForm.EnableCancelButton(enableCancelButton);
                    dlgForm.Text = preTitle + titleText;
                    dlgForm.SetProgressBarMaximum(totalStepsInProgressBar);
                    dlgForm.TopMost = true;
                    // Pumps pending messages so the new form paints before the caller returns to
                    // its work loop.
                    Application.DoEvents();
                }
		}

        /// <summary>
        /// Saves the position before closing, then drops the reference so later update calls become
        /// no-ops.
        /// </summary>
        public void Close()
		{
			if( dlgForm != null )
			{
				lastTop = dlgForm.Top;
				lastLeft = dlgForm.Left;

				dlgForm.Close();
				dlgForm = null;
				Application.DoEvents();
			}
		}
		
        public void SetText(string text)
		{
			if( dlgForm != null )
			{
				dlgForm.SetStatusText(text);
				Application.DoEvents();
			}
		}
		
        public void AppendText(string text)
		{
			if( dlgForm != null )
			{
				dlgForm.AppendStatusText(text);
				Application.DoEvents();
			}
		}

		public void Step()
		{
			if( dlgForm != null )
			{
				dlgForm.StepProgressBar();
				Application.DoEvents();
			}
		}

        public void SetProgressBar(int value)
		{
			if( dlgForm != null )
			{
				dlgForm.SetProgressBar(value);
				Application.DoEvents();
			}
		}
		
        public void SetProgressBarMax(int max)
		{
			if( dlgForm != null )
			{
				dlgForm.SetProgressBarMaximum(max);
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Returns false when no form is open, including after Close, so a cancel is lost once the
		/// dialog is closed.
		/// </summary>
		public bool IsCancelPressed()
		{
			return dlgForm != null && dlgForm.IsCancelPressed();
		}
	}	
}
