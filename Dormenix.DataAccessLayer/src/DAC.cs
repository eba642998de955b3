using System;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace Dormenix.DataAccessLayer
{
	/// <summary>
	/// Summary description for DAC.
	/// </summary>
	public class DAC
	{
		#region "Declarations"
		private DbProviderFactory _provider;
		private DbConnection _connection;
		private DbCommand _command;
		private string _commandText;
		#endregion

		#region "Property Programming"
		/// <summary>
		/// Stores the value and hands it to the existing connection, if any.
		/// </summary>
		public string ConnectionString
		{ set{_connectionString = value;
			  if (_connection != null) _connection.ConnectionString = value;}}
		/// <summary>
		/// Stores the value and builds the factory, connection and command anew from it.
		/// </summary>
		public string ProviderName
		{ set{_providerName = value;
			  initializeClass();}}
		public DbProviderFactory TheProvider
		{ get{return _provider;}}
		public DbConnection TheConnection
		{ get{return _connection;}}
		public DbCommand TheCommand
		{ get{return _command;}}
		/// <summary>
		/// Writes straight through to the existing command, so it takes effect on the next execute
		/// call.
		/// </summary>
		public CommandType TheCommandType
		{ set
		  { _commandType = value;
			  if (_command != null) _command.CommandType = _commandType; }
		}
		/// <summary>
		/// Writes straight through to the existing command, so the same instance can run several
		/// statements one after another.
		/// </summary>
		public string TheCommandText
		{ set
		  { _commandText = value;
			  if (_command != null) _command.CommandText = _commandText; }
		}
		#endregion
		
		#region "Data Members"
		private bool _disposed = false;
		private string _connectionString = string.Empty;
		private string _providerName = string.Empty;
		/// <summary>
		/// StoredProcedure is the default, so command text is treated as a procedure name unless a
		/// CommandType is passed in or set.
		/// </summary>
		private CommandType _commandType = CommandType.StoredProcedure;
		#endregion
		
		#region "Constructors"
		/// <summary>
		/// Constructor. The connection and command are built once ProviderName is set.
		/// </summary>
		public DAC()
		{
		}
		public DAC(string providerName, string connectionString)
		{
			_providerName = providerName;
			_connectionString = connectionString;
			initializeClass();
		}
		public DAC(string providerName, string connectionString, string commandText)
		{
			_providerName = providerName;
			_connectionString = connectionString;
			_commandText = commandText;
			initializeClass();
		}
		public DAC(string providerName, string connectionString, string commandText, CommandType commandType)
		{
			_providerName = providerName;
			_connectionString = connectionString;
			_commandText = commandText;
			_commandType = commandType;
			initializeClass();
		}
		#endregion

		#region "Methods"
		/// <summary>
		/// Builds the factory, connection and command from the provider name, connection string,
		/// command text and command type stored at this point. Every constructor with a provider
		/// name calls this last, after assigning those fields, and so does the ProviderName setter.
		/// </summary>
		private void initializeClass()
		{
			// GetFactory looks the invariant name up among the registered ADO.NET providers and
			// throws if it is not registered, so construction fails before any connection object
			// exists.
			_provider = DbProviderFactories.GetFactory( _providerName );
			_connection = _provider.CreateConnection();
			_connection.ConnectionString = _connectionString;
			_command = _provider.CreateCommand();
			// The command is bound to this instance's single connection, and every execute method
			// below opens and closes that same connection around one call.
			_command.Connection = _connection;
			_command.CommandText = _commandText;
			_command.CommandType = _commandType;
		}

		/// <summary>
		/// Gets a powerful, disconnected dataset from the database 
		/// based on a stored procedure name
		/// </summary>
		/// <returns>DataSet</returns>
		public DataSet GetDataSet()
		{
			// Guards every execute path with the same DACException type that callers already catch
			// for database failures.
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				DataSet resultDataSet = new DataSet();
				DbDataAdapter adapter = _provider.CreateDataAdapter();
				// The adapter reuses the shared command, so any parameters already on it are sent
				// as well.
				adapter.SelectCommand = _command;
				// The connection is opened explicitly and closed right after Fill. The finally
				// block still closes it if Fill throws.
				_connection.Open();
				adapter.Fill(resultDataSet);
				_connection.Close();
				return resultDataSet;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end GetDataSet()

		/// <summary>
		/// Overload to accept DB parameter list
		/// </summary>
		/// <returns>DataSet</returns>
		public DataSet GetDataSet(DbParameterArrayList dbParameters)
		{
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				DataSet resultDataSet = new DataSet();
				DbDataAdapter adapter = _provider.CreateDataAdapter();
				// A null or empty list is allowed and adds nothing to the command.
				if (dbParameters != null && dbParameters.Count > 0) 
				{
					// Parameters are appended to the shared command's collection, and the finally
					// block removes them again once this call ends.
					foreach(DbParameter p in dbParameters)
						_command.Parameters.Add(p); 
				}
				adapter.SelectCommand = _command;
				_connection.Open();
				adapter.Fill(resultDataSet);
				_connection.Close();
				return resultDataSet;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				_command.Parameters.Clear();
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end GetDataSet(DbParameterArrayList dbParameters)
		/// <summary>
		/// Gets a DataTable object from the database
		/// </summary>
		public DataTable GetDataTable()
		{
			// Reads the first table of the result. If the command returns no result set, Tables[0]
			// throws, and it is not wrapped in a DACException here.
			return GetDataSet().Tables[0];
		} // end GetDataTable()
		/// <summary>
		/// Overload to accept DB parameter list
		/// </summary>
		public DataTable GetDataTable(DbParameterArrayList dbParameters)
		{
			return GetDataSet(dbParameters).Tables[0];
		} // end GetDataTable(DbParameterArrayList dbParameters)

		/// <summary>
		/// Gets a DataView object from the database
		/// </summary>
		public DataView GetDataView()
		{
			// The view is the table's DefaultView, so sorting or filtering it changes the view
			// other code gets from that same table.
			return GetDataTable().DefaultView;
		} // end GetDataView()
		/// <summary>
		/// Overload to accept DB parameter list
		/// </summary>
		public DataView GetDataView(DbParameterArrayList dbParameters)
		{
			return GetDataTable(dbParameters).DefaultView;
		} // end GetDataView(DbParameterArrayList dbParameters)
		/// <summary>
		/// Executes the command with the given parameters and returns the first column of the first row
		/// </summary>
		public object GetScalarValue(DbParameterArrayList dbParameters)
		{
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				if (dbParameters != null && dbParameters.Count > 0) 
				{
					foreach(DbParameter p in dbParameters)
						_command.Parameters.Add(p); 
				}
				_connection.Open();
				// ExecuteScalar returns the first column of the first row. It returns null when
				// there are no rows and DBNull.Value when that cell is NULL.
				object resultValue = _command.ExecuteScalar();
				_connection.Close();
				return resultValue;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				_command.Parameters.Clear();
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		}
		/// <summary>
		/// Inserts a new row in the database
		/// </summary>
		/// <returns>bool</returns>
		public bool Insert()
		{
			try
			{
				// Delegates to ExecuteNonQuery, which already wraps its errors. A failure
				// therefore arrives here as a DACException and is wrapped a second time.
				int affected = this.ExecuteNonQuery();
				// Returns true only when at least one row was affected. A count of -1, which
				// providers report when the count is unavailable, reads as false.
				return affected > 0;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				// Reads _connection without a null check. A null connection shows up as a
				// NullReferenceException here rather than as the DACException thrown further down.
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end Insert()
		/// <summary>
		/// Overload to accept DB parameter list
		/// </summary>
		/// <returns>bool</returns>
		public bool Insert(DbParameterArrayList dbParameters)
		{
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				if (dbParameters != null && dbParameters.Count > 0) 
				{
					foreach(DbParameter p in dbParameters)
						_command.Parameters.Add(p); 
				}
				_connection.Open();
				int affected = _command.ExecuteNonQuery();
				_connection.Close();
				return affected > 0;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				_command.Parameters.Clear();
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end Insert(DbParameterArrayList dbParameters)

		/// <summary>
		/// Inserts a new row in the database and returns the value of AUTO number field
		/// </summary>
		/// <returns>object</returns>
		public object InsertReturnID(DbParameterArrayList dbParameters)
		{
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				if (dbParameters != null && dbParameters.Count > 0) 
				{
					foreach(DbParameter p in dbParameters)
						_command.Parameters.Add(p); 
				}
				_connection.Open();
				// The returned value is whatever the command selects in its first column, so the
				// statement or procedure has to select the new identity value itself.
				object resultValue = _command.ExecuteScalar();
				_connection.Close();
				return resultValue;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				_command.Parameters.Clear();
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end InsertReturnID(DbParameterArrayList dbParameters)

		/// <summary>
		/// Deletes specified row(s) from the database
		/// </summary>
		/// <returns>bool</returns>
		public bool Delete()
		{
			try
			{
				int affected = this.ExecuteNonQuery();
				return affected > 0;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end Delete()
		/// <summary>
		/// Overload to accept DB parameter list
		/// </summary>
		/// <returns>bool</returns>
		public bool Delete(DbParameterArrayList dbParameters)
		{
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				if (dbParameters != null && dbParameters.Count > 0) 
				{
					foreach(DbParameter p in dbParameters)
						_command.Parameters.Add(p); 
				}
				_connection.Open();
				int affected = _command.ExecuteNonQuery();
				_connection.Close();
				return affected > 0;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				_command.Parameters.Clear();
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end Delete(DbParameterArrayList dbParameters)

		/// <summary>
		/// Updates specified row in the database
		/// </summary>
		/// <returns>bool</returns>
		public bool Update()
		{
			try
			{
				int affected = this.ExecuteNonQuery();
				return affected > 0;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end Update()
		/// <summary>
		/// Overload to accept DB parameter list
		/// </summary>
		/// <returns>bool</returns>
		public bool Update(DbParameterArrayList dbParameters)
		{
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				if (dbParameters != null && dbParameters.Count > 0) 
				{
					foreach(DbParameter p in dbParameters)
						_command.Parameters.Add(p); 
				}
				_connection.Open();
				int affected = _command.ExecuteNonQuery();
				_connection.Close();
				return affected > 0;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				_command.Parameters.Clear();
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end Update(DbParameterArrayList dbParameters)

		/// <summary>
		/// Execute your query without returning anything
		/// </summary>
		/// <returns>Number of rows affected</returns>
		public int ExecuteNonQuery()
		{
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				_connection.Open();
				// Returns the provider's affected-row count unchanged, which may be -1 for
				// statements that report no count.
				int affected = _command.ExecuteNonQuery();
				_connection.Close();
				return affected;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end ExecuteNonQuery()

		/// <summary>
		/// Execute your query without returning anything
		/// </summary>
		/// <returns>Number of rows affected</returns>
		public int ExecuteNonQuery(DbParameterArrayList dbParameters)
		{
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				if (dbParameters != null && dbParameters.Count > 0) 
				{
					foreach(DbParameter p in dbParameters)
						_command.Parameters.Add(p); 
				}
				_connection.Open();
				int affected = _command.ExecuteNonQuery();
				_connection.Close();
				return affected;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				_command.Parameters.Clear();
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end ExecuteNonQuery(DbParameterArrayList dbParameters)

		/// <summary>
		/// Execute single, no-dataset command, and return the result,(1st row and 1st column from a result set)
		/// </summary>
		public object ExecuteScalar()
		{
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				_connection.Open();
				object result = _command.ExecuteScalar();
				_connection.Close();
				return result;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end ExecuteScalar()

		/// <summary>
		/// Execute single, no-dataset command, and return the result
		/// </summary>
		public object ExecuteScalar(DbParameterArrayList dbParameters)
		{
			if (_connection == null)
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, "Null DB connection");
			try
			{
				if (dbParameters != null && dbParameters.Count > 0) 
				{
					foreach(DbParameter p in dbParameters)
						_command.Parameters.Add(p); 
				}
				_connection.Open();
				object result = _command.ExecuteScalar();
				_connection.Close();
				return result;
			}
			catch (Exception ex)
			{
				string MyState = "There has been an error in the data layer. See inner exception for details.";
				throw new DACException(MethodBase.GetCurrentMethod().ReflectedType.FullName, MethodBase.GetCurrentMethod().Name, MyState, ex);
			}
			finally
			{
				_command.Parameters.Clear();
				if (_connection.State == ConnectionState.Open)
					_connection.Close();
			}
		} // end ExecuteScalar(DbParameterArrayList dbParameters)

		/// <summary>
		/// Gets a created DbParameter object
		/// </summary>
		public DbParameter GetParameter(string theName, DbType theType, object theValue)
		{
			// The parameter is created by the same provider factory as the command, so its
			// concrete type matches what that provider's command expects.
			DbParameter dbParameter = _provider.CreateParameter();
			dbParameter.ParameterName = theName;
			dbParameter.DbType = theType;
			dbParameter.Value = theValue;
			return dbParameter;
		} // end GetParameter(string theName, DbType theType, object theValue)

		/// <summary>
		/// Overload to accept size
		/// </summary>
		public DbParameter GetParameter(string theName, DbType theType, int theSize, object theValue)
		{
			DbParameter dbParameter = _provider.CreateParameter();
			dbParameter.ParameterName = theName;
			dbParameter.DbType = theType;
			// Size bounds variable-length types such as strings and binary. For output parameters
			// of those types it sets the buffer length for the returned value.
			dbParameter.Size = theSize;
			dbParameter.Value = theValue;
			return dbParameter;
		} // end GetParameter(string theName, DbType theType, int theSize, object theValue)

		/// <summary>
		/// Overload to accept DbParamter direction
		/// </summary>
		public DbParameter GetParameter(string theName, DbType theType, object theValue, ParameterDirection theDirection)
		{
			DbParameter dbParameter = _provider.CreateParameter();
			dbParameter.ParameterName = theName;
			dbParameter.DbType = theType;
			dbParameter.Value = theValue;
			// Output and ReturnValue parameters receive their values only after the command has
			// executed, so callers read them from the parameter object afterwards.
			dbParameter.Direction = theDirection;
			return dbParameter;
		} // end GetParameter(string theName, DbType theType, object theValue, ParameterDirection theDirection)

		/// <summary>
		/// Overload to accept both size and DbParameter direction
		/// </summary>
		public DbParameter GetParameter(string theName, DbType theType, int theSize, object theValue, ParameterDirection theDirection)
		{
			DbParameter dbParameter = _provider.CreateParameter();
			dbParameter.ParameterName = theName;
			dbParameter.DbType = theType;
			dbParameter.Size = theSize;
			dbParameter.Value = theValue;
			dbParameter.Direction = theDirection;
			return dbParameter;
		} // end GetParameter(string theName, DbType theType, int theSize, object theValue, ParameterDirection theDirection)

		#endregion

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
		/// Follows the standard dispose pattern, but no resources are released here. The connection
		/// and command are closed by each execute method and are never disposed by this class.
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
			// The flag is set outside the check, so repeated calls just set it again.
			_disposed = true;         
		}
		/// <summary>
		/// The finalizer calls Dispose(false), which has no work to do. Dispose() suppresses the
		/// finalizer once it has run.
		/// </summary>
		~DAC()      
		{
			Dispose (false);
		}
		#endregion
	}
}
