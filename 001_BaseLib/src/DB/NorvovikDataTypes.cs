using System;

namespace Base_Lib.DB
{
	/// <summary>
	/// A helper class that ensures platform independence in data types usage when passing data 
	/// to or from a database.
	/// For each database this class should mark unknown data types as object. If a second database
	/// would be supported then one would have to add a separate class implementation for that database.
	/// The class changes would be in static property names. The rest would need only to be copied over.
	/// </summary>
	public class NorvovikDataTypes
	{
		/// <summary>
		/// Each property returns the same Type object on every call, so callers may compare them
		/// with == against a column's DataType.
		/// </summary>
		private static Type _stringType = typeof(string);
		/// <summary>
		/// SQL Server data type - string type that can be used when dealing with data passed from DB.
		/// </summary>
		public static Type StringType
		{
			get { return _stringType; }
		}

		private static Type _dateType = typeof(DateTime);
		/// <summary>
		/// SQL Server data type - date type that can be used when dealing with data passed from DB.
		/// </summary>
		public static Type DateType
		{
			get { return _dateType; }
		}

		private static Type _decimalType = typeof(decimal);
        /// <summary>
        /// SQL Server data type - decimals type which can be used when dealing with data passed from DB.
        /// </summary>
        public static Type DecimalType
        {
			get { return _decimalType; }
        }

        private static Type _intType = typeof(int);
		/// <summary>
        /// SQL Server data type - integer type which can be used when dealing with data passed from DB.
		/// </summary>
        public static Type IntType
		{
			get { return _intType; }
		}

        /// <summary>
        /// short is the .NET type for SQL Server smallint.
        /// </summary>
        private static Type _shortIntType = typeof(short);
        /// <summary>
        /// SQL Server data type - small integer type which can be used when dealing with data passed from DB.
        /// </summary>
        public static Type ShortIntType
        {
			get { return _shortIntType; }
        }

        /// <summary>
        /// byte is unsigned 0 to 255, matching SQL Server tinyint.
        /// </summary>
        private static Type _byteType = typeof(byte);
        /// <summary>
        /// SQL Server data type - byte type which can be used when dealing with data passed from DB.
        /// </summary>
        public static Type ByteType
        {
			get { return _byteType; }
        }

        private static Type _booleanType = typeof(bool);
        /// <summary>
        /// SQL Server data type - boolean type which can be used when dealing with data passed from DB.
        /// </summary>
        public static Type BooleanType
        {
			get { return _booleanType; }
        }

        /// <summary>
        /// double is the .NET type for SQL Server float.
        /// </summary>
        private static Type _doubleType = typeof(double);
        /// <summary>
        /// SQL Server data type - double type which can be used when dealing with data passed from DB.
        /// </summary>
        public static Type DoubleType
        {
			get { return _doubleType; }
        }

        /// <summary>
        /// float (System.Single) is the .NET type for SQL Server real, not for SQL Server float.
        /// </summary>
        private static Type _floatType = typeof(float);
        /// <summary>
        /// SQL Server data type - float type which can be used when dealing with data passed from DB.
        /// </summary>
        public static Type FloatType
        {
			get { return _floatType; }
        }

        /// <summary>
        /// object is the fallback for database types that have no closer mapping here.
        /// </summary>
        private static Type _oleObject = typeof(object);
        /// <summary>
        /// SQL Server data type - object type which can be used when dealing with data passed from DB.
        /// </summary>
        public static Type OleObject
        {
			get { return _oleObject; }
        }

	}
}
