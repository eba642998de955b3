/*
 * Builds an exception that records the class and method a data-layer failure came from, next to
 * its description and, in one constructor, the inner exception; both constructors fill the same
 * fields the same way.
 */
using System;

namespace Dormenix.DataAccessLayer
{
	/// <summary>
	/// Summary description for DACException.
	/// </summary>
	public class DACException : System.ApplicationException
	{
		#region "Constructors"
		/// <summary>
		/// Constructor
		/// </summary>
		public DACException(string errorClass, string errorMethod, string description, Exception ex) : base(description, ex)
		{
			_errClass = errorClass;
			_errMethod = errorMethod;
			// With errorClass "X" and errorMethod "Y" this gives "X:Y;  ".
			_errSource = _errClass + ":" + _errMethod + ";  ";
			// Message here is the description already passed to the base constructor, so this is
			// the source, a newline, then that description.
			_message = _errSource + "\n" + this.Message;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public DACException(string errorClass, string errorMethod, string description) : base(description)
		{
			_errClass = errorClass;
			_errMethod = errorMethod;
			_errSource = _errClass + ":" + _errMethod + ";  ";
			_message = _errSource + "\n" + this.Message;
		}

		#endregion
		
		#region "Properties"
		public string ErrorClass { get {return _errClass;} }
		public string ErrorMehtod { get {return _errMethod;} }
		#endregion

		#region "Data Members"
		//error data
		string _errClass = string.Empty;
		string _errMethod = string.Empty;
		string _errSource = string.Empty;
		string _message = string.Empty;
		#endregion
	}
}
