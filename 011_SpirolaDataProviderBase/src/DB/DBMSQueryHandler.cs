using System;
using System.Globalization;

namespace SpirolaDataProviderBase.DB
{
    /// <summary>
    /// How literal values are written into SQL text for one DBMS. The defaults are ODBC's:
    /// NULL, values in single quotes, dates as ODBC escape sequences ({d '...'}, {ts '...'}).
    /// </summary>
    public abstract class DBMSQueryHandler
    {
        public virtual string NullValue { get { return "NULL"; } }
        public virtual string StringTypeValuesWrapper { get { return "'"; } }
        public virtual string DateTypeValuesWrapper { get { return "'"; } }
        /// <summary>
        /// Composite formats ({0} is the date) of a date literal without and with the time of day.
        /// </summary>
        protected virtual string DateLiteralFormat { get { return "{{d '{0:yyyy-MM-dd}'}}"; } }
        protected virtual string DateTimeLiteralFormat { get { return "{{ts '{0:yyyy-MM-dd HH:mm:ss}'}}"; } }

        /// <summary>
        /// The value as a complete date literal of this DBMS, wrapper included, or NullValue for
        /// null. With dateOnly the time of day is left out.
        /// </summary>
        public string ConvertDateTimeValueToDBValue(DateTime? value, bool dateOnly)
        {
            if (!value.HasValue)
                return NullValue;
            return string.Format(CultureInfo.InvariantCulture, dateOnly ? DateLiteralFormat : DateTimeLiteralFormat, value.Value);
        }
    }

    public class Unknown_DBMSQueryHandler : DBMSQueryHandler { }

    /// <summary>
    /// Jet SQL: dates between # in US order.
    /// </summary>
    public class MSAccess_DBMSQueryHandler : DBMSQueryHandler
    {
        public override string DateTypeValuesWrapper { get { return "#"; } }
        protected override string DateLiteralFormat { get { return "#{0:MM/dd/yyyy}#"; } }
        protected override string DateTimeLiteralFormat { get { return "#{0:MM/dd/yyyy HH:mm:ss}#"; } }
    }

    /// <summary>
    /// The two forms SQL Server reads the same whatever its language and DATEFORMAT settings.
    /// </summary>
    public class MSSQLServer_DBMSQueryHandler : DBMSQueryHandler
    {
        protected override string DateLiteralFormat { get { return "'{0:yyyyMMdd}'"; } }
        protected override string DateTimeLiteralFormat { get { return "'{0:yyyy-MM-dd'T'HH:mm:ss}'"; } }
    }

    public class ODBC_Oracle_DBMSQueryHandler : DBMSQueryHandler
    {
        protected override string DateLiteralFormat { get { return "TO_DATE('{0:yyyy-MM-dd}', 'YYYY-MM-DD')"; } }
        protected override string DateTimeLiteralFormat { get { return "TO_DATE('{0:yyyy-MM-dd HH:mm:ss}', 'YYYY-MM-DD HH24:MI:SS')"; } }
    }

    public class ODBC_InterSystemsCache_DBMSQueryHandler : DBMSQueryHandler { }

    /// <summary>
    /// The Excel and text ODBC drivers run on Jet, which takes dates between #.
    /// </summary>
    public class Excel_DBMSQueryHandler : DBMSQueryHandler
    {
        public override string DateTypeValuesWrapper { get { return "#"; } }
    }

    public class ODBC_Text_DBMSQueryHandler : DBMSQueryHandler
    {
        public override string DateTypeValuesWrapper { get { return "#"; } }
    }

    public class ODBC_SAS_DBMSQueryHandler : DBMSQueryHandler { }
}
