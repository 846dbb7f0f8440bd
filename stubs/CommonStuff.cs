// Stand-in for the maker's common forms library: a progress dialog that worker threads drive, and a
// message box that does not block its caller.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valmebex.CommonStuff
{
	/// <summary>
	/// A dialog with a caption and a progress bar. Its handle is made at once, so that worker
	/// threads can post MaxItems, Increment and CloseEx to it before it shows; a CloseEx that comes
	/// before the dialog shows closes it as soon as it does.
	/// </summary>
	public class ValmebexProgressForm : Form
	{
		private Label m_lblCaption = new Label();
		private ProgressBar m_objProgress = new ProgressBar();
		private volatile bool m_blnClose = false;

		public ValmebexProgressForm()
		{
			ClientSize = new Size(340, 70);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ControlBox = false;
			ShowInTaskbar = false;
			m_lblCaption.SetBounds(10, 10, 320, 20);
			m_objProgress.SetBounds(10, 38, 320, 20);
			Controls.Add(m_lblCaption);
			Controls.Add(m_objProgress);
			CreateHandle();
		}

		public string Caption
		{
			get { return m_lblCaption.Text; }
			set { m_lblCaption.Text = value; }
		}

		public int MaxItems
		{
			get { return m_objProgress.Maximum; }
			set { Post(delegate { m_objProgress.Maximum = value; }); }
		}

		public int Value
		{
			get { return m_objProgress.Value; }
			set { Post(delegate { m_objProgress.Value = value; }); }
		}

		public void Increment()
		{
			Post(delegate { m_objProgress.Increment(1); });
		}

		public void CloseEx()
		{
			m_blnClose = true;
			Post(CloseShown);
		}

		private void CloseShown()
		{
			if (Visible)
				Close();
		}

		public DialogResult ShowDialogEx(IWin32Window a_objOwner)
		{
			return ShowDialog(a_objOwner);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Posted, so that what was posted before the CloseEx runs first.
			if (m_blnClose)
				BeginInvoke(new MethodInvoker(CloseShown));
		}

		private void Post(MethodInvoker a_Action)
		{
			if (InvokeRequired)
				BeginInvoke(a_Action);
			else
				a_Action();
		}
	}

	/// <summary>
	/// Shows a message in a window of its own and returns at once, from any thread: the window is
	/// made on the UI thread of the owner, or of the first open form. It has one OK button, as the
	/// caller gets no answer.
	/// </summary>
	public static class ModelessMessageBox
	{
		public static void Show(string a_strText)
		{
			Show(null, a_strText, "", MessageBoxButtons.OK);
		}

		public static void Show(IWin32Window a_objOwner, string a_strText, string a_strCaption)
		{
			Show(a_objOwner, a_strText, a_strCaption, MessageBoxButtons.OK);
		}

		public static void Show(IWin32Window a_objOwner, string a_strText, string a_strCaption, MessageBoxButtons a_Buttons)
		{
			Control objOwner = a_objOwner as Control ?? Application.OpenForms[0];
			objOwner.BeginInvoke(new MethodInvoker(delegate
			{
				Form objBox = new Form();
				objBox.Text = a_strCaption;
				objBox.ClientSize = new Size(340, 90);
				objBox.FormBorderStyle = FormBorderStyle.FixedDialog;
				objBox.StartPosition = FormStartPosition.CenterScreen;
				objBox.MinimizeBox = objBox.MaximizeBox = objBox.ShowInTaskbar = false;
				Label lblText = new Label();
				lblText.Text = a_strText;
				lblText.SetBounds(10, 10, 320, 40);
				Button btnOK = new Button();
				btnOK.Text = "OK";
				btnOK.SetBounds(132, 58, 75, 23);
				btnOK.Click += delegate { objBox.Close(); };
				objBox.Controls.Add(lblText);
				objBox.Controls.Add(btnOK);
				objBox.AcceptButton = btnOK;
				objBox.Show(objOwner);
			}));
		}
	}
}
