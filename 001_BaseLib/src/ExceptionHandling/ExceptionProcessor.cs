/*
 * Turns exceptions into an error report for the user and provides helpers that throw this
 * library's own exception types. A caught exception reaches the protected ProcessException through
 * ProcessException, ProcessDBOperationError or the Application.ThreadException hook. The
 * exception's Data dictionary is shared state: a "shown" entry written by MarkExceptionAsShown
 * keeps the same exception from being reported twice. A database connection's own flags can also
 * hold back further reports for that connection. A report has a short database-oriented message,
 * built only when a connection is given, and a details text of provider errors and the stack
 * trace; both go to ErrorsDetailsForm.Show.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Data.Common;
using Base_Lib.DB;
using Base_Lib.UserControls;

namespace Base_Lib.ExceptionHandling
{
	/// <summary>
	/// Marker exception. ProcessException recognises it by type and shows nothing for it, but still
	/// rethrows it when asked.
	/// </summary>
	public class NorvovikException_NoErrorMessage : ApplicationException
	{
		public NorvovikException_NoErrorMessage()
		{
		}
	}

	//---------------------------------------------------------------

	public class NorvovikException : ApplicationException
	{
		/// <summary>
		/// Carries only a message; ThrowTalmerixException is the helper that raises it.
		/// </summary>
		public NorvovikException(string message) : base(message)
		{
		}
	}

	//---------------------------------------------------------------

	public class ExceptionWithAdditionalInfo : Exception
	{
		/// <summary>
		/// Text placed in front of the source exception's message by Message.
		/// </summary>
		string _additionalInfoToAddToMessage;
		/// <summary>
		/// Wrapped exception. Data and StackTrace are read from it on each access rather than
		/// copied.
		/// </summary>
		Exception _srcException;

		/// <summary>
		/// HelpLink and Source are copied once here, while Data and StackTrace are forwarded. The
		/// base constructor gets no message, so the text comes only from the Message override. A
		/// null e fails at the HelpLink read.
		/// </summary>
		public ExceptionWithAdditionalInfo(string additionalInfoToAddToMessage, Exception e)
		{
			_srcException = e;
			this.HelpLink = _srcException.HelpLink;
			this.Source = _srcException.Source;
			_additionalInfoToAddToMessage = additionalInfoToAddToMessage;
		}

		//---------------------------------------------------------------
		//---------------------------------------------------------------
		//---------------------------------------------------------------

		public override string Message
		{
			get
			{
				// Extra text, a blank line, then the source exception's message, e.g. "Saving test" + two
				// newlines + source text.
				return string.Format("{0}{1}{1}{2}",
					_additionalInfoToAddToMessage, Environment.NewLine,	_srcException.Message);
			}
		}

		//---------------------------------------------------------------

		public override System.Collections.IDictionary Data
		{
			// The wrapper and the source share one dictionary. Marking the wrapper as shown
			// therefore also marks the source exception, and the other way round.
			get
			{
				return _srcException.Data;
			}
		}

		//---------------------------------------------------------------

		public override string StackTrace
		{
			get
			{
				// Reports where the source exception arose, not where this wrapper was thrown.
				return _srcException.StackTrace;
			}
		}

		//---------------------------------------------------------------

		public override string Source
		{
			get
			{
				return base.Source;
			}
			set
			{
				base.Source = value;
			}
		}

	} // end of class ExceptionWithAdditionalInfo

	//---------------------------------------------------------------

	public class ExceptionProcessor
	{
		/// <summary>
		/// Throws the silent marker with no extra Data entries.
		/// </summary>
		public static void ThrowNoErrorMessageException()
		{
			ThrowNoErrorMessageException(null);
		}

		//-------------------------------------------------------------------

		public static void ThrowNoErrorMessageException(IDictionary<long, object> data)
		{
			NorvovikException_NoErrorMessage e = new NorvovikException_NoErrorMessage();
			// Entries are copied into Data before throwing. The keys come from an IDictionary, so
			// they are distinct and cannot clash on the freshly created exception.
			if (data != null)
			{
				AddDataToException(e, data);
			}
			throw e;
		} // end of ThrowNoErrorMessageException

		//-------------------------------------------------------------------

		public static void ThrowTalmerixException(string message)
		{
			// Raises a NorvovikException that carries only the given text.
			throw new NorvovikException(message);
		}

		//-------------------------------------------------------

		public static void ThrowNorvovikException(string addedMessage, Exception originalException)
		{
			// Wraps originalException so that addedMessage appears above its message; the stack
			// trace and Data stay those of the original.
			throw new ExceptionWithAdditionalInfo(addedMessage, originalException);
		}

		//-------------------------------------------------------

		private static void AddDataToException(Exception e, IDictionary<long, object> exceptionData)
		{
			foreach (KeyValuePair<long, object> kbp in exceptionData)
			{
				e.Data.Add(kbp.Key, kbp.Value);
			}
		} // end of AddDataToException

		//-------------------------------------------------------

		public static void ProcessException(Exception thrownException, bool rethrowException)
		{
			// Path for errors outside a database operation. With no connection, only the details
			// text is built and the short database message is skipped.
			ProcessException(thrownException, rethrowException, null, DatabaseOperationType.NoDBOperation);
		}

		//-------------------------------------------------------
		// For a program's start: an exception that leaves an event handler goes to ProcessException. The handler
		// is removed first, since Mono keeps every handler added and Main can run more than once in a process.
		//-------------------------------------------------------

		public static void ProcessExceptionsLeavingEventHandlers()
		{
			System.Windows.Forms.Application.ThreadException -= ProcessThreadException;
			System.Windows.Forms.Application.ThreadException += ProcessThreadException;
		}

		private static void ProcessThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			// rethrow is false, so an exception reported from the UI thread hook goes no further.
			ProcessException(e.Exception, false);
		}

		//-------------------------------------------------------
		// norvovikDBConnection - can be null
		//-------------------------------------------------------

		public static void ProcessDBOperationError(SpirolaDBConnection norvovikDBConnection, DatabaseOperationType databaseOperationType, 
			Exception thrownException, bool rethrowException = false)
		{
			// The connection may be null. In that case the operation type has no effect, because
			// every branch that reads it sits under the connection check.
			ProcessException(thrownException, rethrowException, norvovikDBConnection, databaseOperationType);
		} // end of ProcessDBOperationError

		//-------------------------------------------------------

		public static void MarkExceptionAsShown(Exception e)
		{
			// Stores the string "1" under the key "shown". Using the indexer when the key exists
			// keeps a second call from failing on Add's duplicate-key check.
			if (e.Data.Contains("shown"))
			{
				e.Data["shown"] = "1";
			}
			else
			{
				e.Data.Add("shown", "1");
			}
		} // end of MarkExceptionAsShown


		//-------------------------------------------------------

		public static bool IsExceptionShown(Exception e)
		{
			// True when the "shown" entry written by MarkExceptionAsShown is present.
			return ((e.Data.Contains("shown")) && 
				(e.Data["shown"] == "1"));
		}

		//-------------------------------------------------------
		// norvovikDBConnection - can be null
		//-------------------------------------------------------

		protected static void ProcessException(Exception thrownException, bool rethrowException,
			SpirolaDBConnection norvovikDBConnection, DatabaseOperationType databaseOperationType)
		{
			// The marker type skips the whole report but still reaches the rethrow check at the
			// end.
			if (thrownException is NorvovikException_NoErrorMessage)
			{
				// no need to show any error messages
			}
			else
			{
				// True when the report should be shown now. It is false if the exception was
				// already shown, or if a given connection has already processed an error or
				// suppresses messages.
				bool isErrorShown;

				StringBuilder stringBuilder = new StringBuilder(2000);
				string shortErrorMsg = null;
				string errorDetails = null;
				string indent = "   ";
				bool isErrorMsgValid = true;

				// checking for different db access exception types and getting their errors
				DbException norvovikDBException = thrownException as DbException;

				// At most one of these three is set, tried in the order OLE DB, ODBC, SQL Server.
				// A DbException from any other provider, or a non-DbException, leaves all three
				// null.
				OleDbException oleDBException = null;
				OdbcException odbcException = null;
				SqlException sqlException = null;

				oleDBException = norvovikDBException as OleDbException;
				if (oleDBException == null)
				{
					odbcException = norvovikDBException as OdbcException;
					if (odbcException == null)
					{
						sqlException = norvovikDBException as SqlException;
					}
				}

				isErrorShown = !IsExceptionShown(thrownException);

				if (norvovikDBConnection != null)
				{
					isErrorShown &= 
						!norvovikDBConnection.DatabaseErrorIfAnyIsProcessed && 
						!norvovikDBConnection.SuppressErrorMessages;
				}

				if (isErrorShown)
				{
					// Marked before display, so a later call with the same exception, or with a
					// wrapper sharing its Data, shows nothing.
					MarkExceptionAsShown(thrownException);

					// Creating high level error message

					if (norvovikDBConnection != null)
					{
						// Set before the text is built, so later errors passed with this
						// connection stay silent while the flag is true.
						norvovikDBConnection.DatabaseErrorIfAnyIsProcessed = true;


						// The branches are tested in this order. The modifying and general cases
						// test bit flags, so a value with several bits set takes the first branch
						// that matches. If no branch matches, the short message begins directly
						// with the suggestion list.
						if (databaseOperationType == DatabaseOperationType.ConnectingToDB)
						{
							// Missing connection parameters produce a one-line message and no
							// suggestion list.
							if (!norvovikDBConnection.DatabaseInfo.DBConnectionOptions.HasRequiredParameters)
							{
								stringBuilder.Append("Database connection failed, since no database file was selected'!");
								isErrorMsgValid = false;
							}
							else
							{
								stringBuilder.Append("Database connection to ");
								stringBuilder.Append(norvovikDBConnection.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription());
								stringBuilder.Append(" failed!");
							}
						} // end if - if connecting to DB
						else
						if (databaseOperationType == DatabaseOperationType.QueryingDB)
						{
							stringBuilder.Append("Failed to load data from database: ");
							stringBuilder.Append(norvovikDBConnection.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription());
							stringBuilder.Append("!");
						} // end if - if querying DB
						else
						if ((databaseOperationType & DatabaseOperationType.ModifyingDBGeneral) > 0)
						{
							stringBuilder.Append("Failed to update the database: ");
							stringBuilder.Append(norvovikDBConnection.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription());
							stringBuilder.Append("!");
						} // end if - if updating db operation
						else
						if ((databaseOperationType & DatabaseOperationType.DatabaseOperationGeneral) > 0)
						{
							stringBuilder.Append("The database operation failed (database=");
							stringBuilder.Append(norvovikDBConnection.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription());
							stringBuilder.Append(")!");
						} // end if - if any database operation

						// adding suggestions
						if (isErrorMsgValid)
						{
							stringBuilder.Append(Environment.NewLine);
							stringBuilder.Append("The following are possible reasons of the database operation failure:");
							stringBuilder.Append(Environment.NewLine);

							// Five fixed suggestions, each on its own indented line; only the
							// first one depends on ExpectedDatabaseType.
							for (int i = 0; i <= 4; i++)
							{
								string msg = null;
								stringBuilder.Append(Environment.NewLine);
								stringBuilder.Append(indent);

								if (i == 0)
								{
									StringBuilder str1Builder = new StringBuilder(1000);

									if (norvovikDBConnection.ExpectedDatabaseType ==
										SpirolaDBConnection.DatabaseType.SpirolaAdminDB)
									{
										str1Builder.Append("-Database does not exist, or some tables are missing in the database.");
										str1Builder.Append(" If this is the case, you can use the 'Select Administrative Database'" +
											" function under 'File' menu, to locate an existing, or to create new administrative database.");
									}
									else
									if (norvovikDBConnection.ExpectedDatabaseType ==
										SpirolaDBConnection.DatabaseType.SpirometryDB)
									{
										str1Builder.Append("-Database does not exist, the selected table does not exist in the database, or some of the required columns are missing or have wrong data types.");
										str1Builder.Append(" If this is the case, you can use the 'Open Database' function under 'File' menu, to locate an existing database.");
									}
									else
									{
										str1Builder.Append("-Database does not exist, or some tables are missing in the database.");
									}
									msg = str1Builder.ToString();									
								}
								else
								if (i == 1)
								{
									msg = "-Database is corrupt or locked by other user.";
								}
								else
								if (i == 2)
								{
									msg = "-Database table(s) is(are) open in MS Access in design mode.";
								}
								else
								if (i == 3)
								{
									msg = "-Database structure was changed (e.g., some columns critical tables were " +
										"deleted/renamed or column data types were changed).";
								}
								else
								if (i == 4)
								{
									msg = "-User does not have read or write permissions on the database file, or " +
										"the folder, where the database is located.";
								}
								stringBuilder.Append(msg);
							}
							stringBuilder.Append(Environment.NewLine);
							stringBuilder.Append(Environment.NewLine);
							stringBuilder.Append("Please contact the system administrator to resolve the problem, " +
								"or press the 'Details' button below to see more detailed " +
								"description of the problem.");
						}

						// shortErrorMsg stays null when there is no connection, and that decides
						// which NorvovikErrorInfo constructor is used below.
						shortErrorMsg = stringBuilder.ToString();
					} // end if - we are connected to DB

					// Creating details error message
					stringBuilder = new StringBuilder(5000);
					stringBuilder.Append("Error details:");

					// Provider error lists give one indented line per error. A DbException from
					// another provider adds no lines under the heading, while any non-DbException
					// contributes its own Message.
					if (norvovikDBException != null)
					{
						if (oleDBException != null)
						{
							for (int i = 0; i < oleDBException.Errors.Count; i++)
							{
								OleDbError error = oleDBException.Errors[i];
								stringBuilder.Append(Environment.NewLine);
								stringBuilder.Append(indent);
								stringBuilder.Append("-");
								stringBuilder.Append(error.Message);
							} // end of for
						}// end of if (oleDBException != null)
						else
						if (odbcException != null)
						{
							for (int i = 0; i < odbcException.Errors.Count; i++)
							{
								OdbcError error = odbcException.Errors[i];
								stringBuilder.Append(Environment.NewLine);
								stringBuilder.Append(indent);
								stringBuilder.Append("-");
								stringBuilder.Append(error.Message);
							} // end of for
						}// end of if (odbcException != null)
						else
						if (sqlException != null)
						{
							for (int i = 0; i < sqlException.Errors.Count; i++)
							{
								SqlError error = sqlException.Errors[i];
								stringBuilder.Append(Environment.NewLine);
								stringBuilder.Append(indent);
								stringBuilder.Append("-");
								stringBuilder.Append(error.Message);
							} // end of for
						} // end of if (sqlException != null)
					} // end of if (norvovikDBException != null)
					else
					{
						stringBuilder.Append(Environment.NewLine);
						stringBuilder.Append(indent);
						stringBuilder.Append("-");
						stringBuilder.Append(thrownException.Message);
					}

					stringBuilder.Append(Environment.NewLine);
					stringBuilder.Append(Environment.NewLine);
					stringBuilder.Append("Error stack trace (this information can be used by a software developer to " +
						"locate the code block, where the problem occurred):");
					stringBuilder.Append(Environment.NewLine);
					// For an ExceptionWithAdditionalInfo this is the wrapped exception's trace.
					stringBuilder.Append(thrownException.StackTrace);

					errorDetails = stringBuilder.ToString();

					// Showing error details box
					ErrorsDetailsForm.NorvovikErrorInfo errorInfo = null;

					// updating error details
					if (norvovikDBConnection != null)
					{
						// The short message is included only when a connection was given;
						// otherwise the form gets the details alone.
						errorInfo = new ErrorsDetailsForm.NorvovikErrorInfo(thrownException,
							shortErrorMsg, errorDetails, DateTime.Now);
					}
					else
					{
						errorInfo = new ErrorsDetailsForm.NorvovikErrorInfo(thrownException, errorDetails, DateTime.Now);
					}

					// True when either condition holds. For example, a plain exception raised
					// during a query with a connection passed still counts as a database error.
					errorInfo.IsDatabaseError = (norvovikDBException != null) || (norvovikDBConnection != null);

					ErrorsDetailsForm.Show(errorInfo);
				}  // end if - error details show
			} // end of else part of if (thrownException is NorvovikException_NoErrorMessage)

			// Reached on every path, including the marker type and exceptions that were already
			// shown.
			if (rethrowException)
			{
				throw thrownException;
			}
		}// end of ProcessException

	} // end of class ExceptionProcessor

} // end of namespace
