/*
 * Tests call the installer's non-public before-install step through reflection, creating one
 * uninstall registry key first and removing it afterwards. With the key under either registry
 * view, the step must return normally; with no key, it must show a window and throw a wrapped
 * ApplicationException.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using CInst;
using Microsoft.Win32;
using Xunit;

namespace tests
{
	/// <summary>
	/// Calls OnBeforeInstall as Mono's installutil does and checks the upgrade check's outcomes.
	/// </summary>
	public class CustomInstallerTests
	{
		/// <summary>
		/// Runs the installer's before-install step with the given uninstall key present, if any.
		/// </summary>
		static void BeforeInstall(string key)
		{
			if (key != null)
				Registry.LocalMachine.CreateSubKey(key).Close();
			try
			{
				MethodInfo before = typeof(CustomInstaller).GetMethod("OnBeforeInstall", BindingFlags.Instance | BindingFlags.NonPublic);
				// Invoke wraps any exception from the method in a TargetInvocationException, which
				// the third test unwraps.
				before.Invoke(new CustomInstaller(), new object[] { new Hashtable() });
			}
			finally
			{
				// Deleting in finally removes the key even when the step throws, so no key is left
				// for later tests.
				if (key != null)
					Registry.LocalMachine.DeleteSubKeyTree(key);
			}
		}

		[Fact]
		public void LastListedReleaseUnderPlainPathLetsInstallGoOn()
		{
			BeforeInstall(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{E6E79553-1B03-47B1-98EF-5F9B5DE3213D}");
		}

		[Fact]
		public void FirstListedReleaseUnderWow6432NodeLetsInstallGoOn()
		{
			BeforeInstall(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{B8B89229-C919-4ED3-8513-F02FE113AC3C}");
		}

		[Fact]
		public void NoEarlierReleaseShowsMessageAndAborts()
		{
			bool shown = false;
			Timer timer = new Timer();
			timer.Interval = 500;
			// A Windows Forms timer ticks on this thread's message loop, so it can only run while
			// the blocking window pumps messages; closing that window lets the call return.
			timer.Tick += delegate
			{
				if (Application.OpenForms.Count > 0)
				{
					shown = true;
					timer.Stop();
					Application.OpenForms[0].Close();
				}
			};
			timer.Start();
			TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => BeforeInstall(null));
			timer.Dispose();
			Assert.IsType<ApplicationException>(e.InnerException);
			Assert.Equal("Installation wird abgebrochen", e.InnerException.Message);
			Assert.True(shown);
		}
	}
}
