using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Warp3Core
{
	/// <summary>
	/// Defines internal area for temporary files needing to be deleted
	/// </summary>
	public class StaticLibraryDisposal
	{
		// Location of temporary file
		public string LibraryPath { get; set; }
		/// <summary>
		/// Path and name must both be set before the last user leaves, or Path.Combine throws in
		/// DeleteStaticLibrary.
		/// </summary>
		public string LibraryName { get; set; }
		/// <summary>
		/// Native module handle passed to FreeLibrary; zero means nothing to release.
		/// </summary>
		public IntPtr LibraryHandle { get; set; }

		/// <summary>
		/// Lock StaticLibraryDisposal instance with user
		/// </summary>
		/// <param name="newUser">prefer object here for track any .NET type</param>
		/// <returns>number of total users</returns>
		public int AddUser(object newUser)
		{
			// Handles add and remove themselves from any thread, the finalizer thread included.
			lock (this.users)
			{
				// Adding the same object twice or passing null does not change the count.
				if (newUser != null && !users.Contains(newUser))
				{
					users.Add(newUser);

					// Stop finalizing while users exist
					// https://msdn.microsoft.com/en-us/library/system.gc.suppressfinalize.aspx
					if (this.LockCount == 1)
						GC.SuppressFinalize(StaticLibraryDisposal.Instance);
				}

				// For information
				return this.LockCount;
			}
		}

		/// <summary>
		/// Unlock StaticLibraryDisposal instance with user
		/// </summary>
		/// <param name="oldUser">prefer object here for track any .NET type</param>
		/// <returns>number of total users</returns>
		public int RemoveUser(object oldUser)
		{
			lock (this.users)
			{
				// Unknown users are ignored, so an extra RemoveUser does not drop the count.
				if (oldUser != null && users.Contains(oldUser))
				{
					users.Remove(oldUser);

					// Ready to finalize as soon as possible
					if (this.LockCount == 0)
					{
						// Break circular dependency of only finalizing once all users are gone
						this.DeleteStaticLibrary();

						// Finalize this instance
						GC.ReRegisterForFinalize(StaticLibraryDisposal.Instance);
						// A forced collection runs whenever the last user leaves, which happens inside
						// a finalizer for handle users.
						GC.Collect();
					}
				}

				// For information
				return this.LockCount;
			}
		}

		/// <summary>
		/// Count of distinct registered users; the library is released when it falls to zero.
		/// </summary>
		public int LockCount { get { return this.users.Count; } }

		/// <summary>
		/// Created once by the static constructor; the setter is protected so only this type or
		/// subclasses replace it.
		/// </summary>
		public static StaticLibraryDisposal Instance { get; protected set; }

		static StaticLibraryDisposal()
		{
			// The static constructor runs before first use, so Instance is never null when a
			// handle is constructed.
			StaticLibraryDisposal.Instance = new StaticLibraryDisposal();
		}

		private StaticLibraryDisposal()
		{
			// Objects are matched by equality, usually by reference.
			this.users = new List<Object>();
		}

		~StaticLibraryDisposal()
		{
			// Accessing instance members from the final reaper!?
			Trace.WriteLine("  Final StaticLibraryDisposal LockCount = " + this.LockCount);
		}

		private void DeleteStaticLibrary()
		{
			// Check for sanity
			string toDelete = Path.Combine(this.LibraryPath, this.LibraryName);
			// Both must hold: a missing file or a zero handle means there is nothing to unload or
			// delete.
			if (File.Exists(toDelete) && (this.LibraryHandle != IntPtr.Zero))
			{
				// Release all resources
				int i = 0;
				// FreeLibrary is repeated until it fails, so every load reference taken on the
				// module is dropped before the file is deleted.
				while (FreeLibrary(LibraryHandle))
				{
					i++;
				}
				// Clearing the handle keeps a later call from releasing the module again.
				this.LibraryHandle = IntPtr.Zero;
				Trace.WriteLine("Resources freed successfully (after " + i + " unlocks).");

				// Deleting the directory too assumes it holds only this file; Directory.Delete
				// throws if it is not empty.
				File.Delete(toDelete);
				Directory.Delete(this.LibraryPath);
				Trace.WriteLine("  Temporary file '" + toDelete + "' was deleted.");
			}
		}

		/// <summary>
		/// Windows API that decrements a module's load count and unloads it at zero.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern bool FreeLibrary(IntPtr hModule);

		private List<Object> users;
	}
}
