/*
 * Blocks installation unless the machine already has one of twelve specific products registered.
 * The installer framework creates this class because of the RunInstaller attribute, and the
 * constructor hooks a handler onto BeforeInstall. That handler checks a fixed list of Uninstall
 * registry keys in order and stops at the first hit. If none exists, it shows a message box and
 * throws, which ends the install before any files are written. The components container exists
 * only for the designer pattern and is released in Dispose.
 */
using System;
using System.Configuration.Install;
using Microsoft.Win32;
using System.Windows.Forms;

namespace CInst
{
	/// <summary>
	/// Custom installer that requires an existing installation before an upgrade.
	/// </summary>
	[System.ComponentModel.RunInstaller(true)]
	public class CustomInstaller : System.Configuration.Install.Installer
	{
		/// <summary>
		/// Designer container, created in InitializeComponent and disposed in Dispose(bool);
		/// nothing is added to it here.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The handler must be attached here, because the framework raises BeforeInstall right
		/// after it creates the installer. Attaching it any later would skip the check.
		/// </summary>
		public CustomInstaller()
		{
			// This call is required by the Designer.
			InitializeComponent();
			
			// Register install event
			this.BeforeInstall += new InstallEventHandler(CustomInstaller_BeforeInstall);

		}

		/// <summary>
		/// Runs before the install work starts. It returns normally when any listed key exists, and
		/// it throws when none does.
		/// </summary>
		private void CustomInstaller_BeforeInstall(object sender, InstallEventArgs e)
		{
			// rk holds the native-path probe and rk1 holds the Wow6432Node probe. rk1 starts as
			// null so the close step below can test it even when no Wow6432Node probe ran.
			RegistryKey rk, rk1 = null;
			string regPath_current;
			string regPath_current6432;
			string regPath_10;
			string regPath_106432;
			string regPath_11;
			string regPath_116432;
			string regPath_12;
			string regPath_126432;
			string regPath_13;
			string regPath_136432;
			string regPath_14;
			string regPath_146432;
			string regPath_15;
			string regPath_156432;
			string regPath_16;
			string regPath_166432;
			string regPath_17;
			string regPath_176432;
			string regPath_18;
			string regPath_186432;
			string regPath_19;
			string regPath_196432;
			string regPath_20;
			string regPath_206432;
			// The flag means no key has been found yet. Each stage below runs only while it is
			// true, which turns the list into a first-match chain.
			bool err = false;

			// Each stage pairs a native path with its Wow6432Node twin under the same GUID. An
			// entry written by a 32-bit setup on 64-bit Windows therefore still counts.
			regPath_current = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{B8B89229-C919-4ED3-8513-F02FE113AC3C}";
			regPath_current6432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{B8B89229-C919-4ED3-8513-F02FE113AC3C}";
			// The older GUIDs are checked in the order listed. Adding a product means adding a
			// path pair and one more stage before the final err test.
			regPath_10 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{A54B189C-BE80-44AB-9300-7222624A755C}";
			regPath_106432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{A54B189C-BE80-44AB-9300-7222624A755C}";
			regPath_11 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{D5EA3DF0-0375-4A05-812D-06741646DD76}";
			regPath_116432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{D5EA3DF0-0375-4A05-812D-06741646DD76}";
			regPath_12 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{B7B437EF-D65F-4070-89CB-70FA2B19987D}";
			regPath_126432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{B7B437EF-D65F-4070-89CB-70FA2B19987D}";
			regPath_13 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{2E65FF34-CE83-47A9-B9B0-CCCA314AE7E6}";
			regPath_136432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{2E65FF34-CE83-47A9-B9B0-CCCA314AE7E6}";
			regPath_14 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{19C269DB-1A89-4DBC-AF1E-15464010B0C0}";
			regPath_146432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{19C269DB-1A89-4DBC-AF1E-15464010B0C0}";
			regPath_15 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{629AA4EE-3C6F-4B3E-BEE9-406B36B7F8F9}";
			regPath_156432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{629AA4EE-3C6F-4B3E-BEE9-406B36B7F8F9}";
			regPath_16 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{B42A2A81-C0D9-4C20-B475-B9909E0A56E6}";
			regPath_166432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{B42A2A81-C0D9-4C20-B475-B9909E0A56E6}";
			regPath_17 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{96AF8748-A03C-4CAE-8596-7AF113F3826D}";
			regPath_176432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{96AF8748-A03C-4CAE-8596-7AF113F3826D}";
			regPath_18 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{62CAA2D3-354F-4B0B-A3FD-A476BD0D9E61}";
			regPath_186432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{62CAA2D3-354F-4B0B-A3FD-A476BD0D9E61}";
			regPath_19 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{E17ED30B-EEB4-449C-B698-060E66BA647A}";
			regPath_196432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{E17ED30B-EEB4-449C-B698-060E66BA647A}";
			regPath_20 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{E6E79553-1B03-47B1-98EF-5F9B5DE3213D}";
			regPath_206432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{E6E79553-1B03-47B1-98EF-5F9B5DE3213D}";

			// OpenSubKey opens the key read-only and returns null when the key is absent, so null
			// is the "not installed" signal here.
			rk = Registry.LocalMachine.OpenSubKey(regPath_current);
			err = false;
			if (rk == null) 
			{
				// The Wow6432Node path is probed only when the native one is missing. For example,
				// if the first GUID exists only under Wow6432Node, rk is null, rk1 opens, err
				// stays false and every later stage is skipped.
				rk1 = Registry.LocalMachine.OpenSubKey(regPath_current6432);
				if (rk1 == null) 
				{
					err = true;
				}
			}
			// This pattern repeats for each stage. The stage runs only if every earlier pair was
			// missing, and it resets err before probing, so success at any stage leaves err false
			// for all later tests.
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_10);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_106432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_11);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_116432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_12);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_126432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_13);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_136432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_14);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_146432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_15);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_156432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_16);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_166432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_17);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_176432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_18);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_186432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_19);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_196432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			// This is the last stage. If both of its paths are missing, err stays true and falls
			// through to the abort below.
			if (err == true)
			{
				rk = Registry.LocalMachine.OpenSubKey(regPath_20);
				err = false;
				if (rk == null) 
				{
					rk1 = Registry.LocalMachine.OpenSubKey(regPath_206432);
					if (rk1 == null) 
					{
						err = true;
					}
				}
			}
			// Only the key that ended the chain is open; the earlier probes returned null.
			if (rk != null)
			{
				// The key is closed right away because it was opened only to prove that it exists;
				// nothing is read from it.
				rk.Close();
			}
			if (rk1 != null)
			{
				rk1.Close();
			}
			// err is true only when all twenty-four paths returned null.
			if (err == true)
			{
				MessageBox.Show("Diese Upgrade-Version setzt eine vorhandene KLV-Check Installation voraus!");
				// The message box blocks until the user closes it, and only then is the exception
				// thrown. The exception leaves BeforeInstall, which makes the install fail.
				throw new System.ApplicationException("Installation wird abgebrochen");
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// This is the standard dispose pattern. The designer container is released only on an
		/// explicit dispose, and base.Dispose always runs.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// The null check covers the case where InitializeComponent never ran, so components
			// was never created.
			if (disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}
	}
}
