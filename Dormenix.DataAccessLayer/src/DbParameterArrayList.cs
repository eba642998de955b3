using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace Dormenix.DataAccessLayer
{

	/// <summary>
	/// An ArrayList restricted to DbParameter items, passed to the DAC overloads that take
	/// parameters.
	/// </summary>
	public class DbParameterArrayList : ArrayList
	{

		public DbParameterArrayList()
		{
		}
		/// <summary>
		/// Add(object) is checked at runtime. A non-DbParameter is rejected with a DACException
		/// whose inner exception is an ArgumentException, and the list stays unchanged.
		/// </summary>
		public override int Add( object o )
		{
			if ( !(o is DbParameter) )
				throw new DACException(
					MethodBase.GetCurrentMethod().ReflectedType.FullName,
					MethodBase.GetCurrentMethod().Name,"",
					new ArgumentException(
					"ParameterArrayList accepts only objects of type DbParameter", "o" ));
		
			return base.Add( o );
		} // end Add(object o)

		/// <summary>
		/// This overload is chosen at compile time when the argument is statically typed as
		/// DbParameter, so it skips the runtime type check.
		/// </summary>
		public int Add( DbParameter objectToAdd )
		{
			return base.Add( objectToAdd );
		} // end Add(DbParameter objectToAdd)

		/// <summary>
		/// Every element is cast before base.AddRange runs, so one bad element rejects the whole
		/// collection and nothing is added.
		/// </summary>
		public override void AddRange( ICollection col )
		{
			IDataParameter param = null;
			IEnumerator items = col.GetEnumerator();
			while( items.MoveNext() )
			{
        try
        {
					// A null element passes the cast. Only elements of another type throw.
					param = (DbParameter) items.Current;
        }
        catch (Exception)
        {
          // The InvalidCastException is replaced by an ArgumentException that names "col", and
          // that is wrapped in a DACException.
          throw new DACException(
					MethodBase.GetCurrentMethod().ReflectedType.FullName,
					MethodBase.GetCurrentMethod().Name,"",
					new ArgumentException(
					"ParameterArrayList accepts only objects of type DbParameter", "col"  ));
        }
			}
			base.AddRange( col );
		} // end AddRange(ICollection col)


		#region "Destructors"
		public void Dispose()
		{
			// note that this method is called directly by the developer
			// therefore, let's clean up everything here
			Dispose(true);

			// since we've cleaned everything up by now,
			// there's no reason to finalize it... let's tell
			// the CLR that finalization isn't necessary
			// (this improves performance)
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only sets the disposed flag. Nothing is released, and the items in the list are left as
		/// they are.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if(!_disposed)
			{
				if(disposing)
				{
					// Dispose managed resources.
				}

				// Call the appropriate methods to clean up 
				// unmanaged resources here.

				// Note that this is not thread safe.
				// Another thread could start disposing the object
				// after the managed resources are disposed,
				// but before the disposed flag is set to true.
				// If thread safety is necessary, it must be
				// implemented by the client.
			}
			_disposed = true;         
		}


		~DbParameterArrayList()      
		{
			Dispose (false);
		}
		#endregion
		
		#region "Data Members"
		private bool _disposed = false;
		#endregion
		
	}
}
