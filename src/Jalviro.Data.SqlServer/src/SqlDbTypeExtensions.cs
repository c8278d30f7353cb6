using System;
using System.Data;

namespace Jalviro.Data.SqlServer
{
    /// <summary>
    /// Provides <see cref="System.Data.SqlDbType"/>-related extension methods.
    /// </summary>
    public static class SqlDbTypeExtensions
    {
        /// <summary>
        /// Gets the CLR type that SqlClient hands back for the SQL data type
        /// (i.e. <c>Int</c> gives <see cref="int"/>, or <see cref="Nullable{T}"/> of <see cref="int"/> when nullable).
        /// </summary>
        /// <param name="sqlDbType">The SQL data type to process.</param>
        /// <param name="isNullable">Whether a value type comes back as <see cref="Nullable{T}"/>.</param>
        /// <returns>The corresponding CLR type.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The SQL data type has no corresponding
        /// CLR type (i.e. <c>Structured</c>, <c>Vector</c>).</exception>
        public static Type ToClrType(this SqlDbType sqlDbType, bool isNullable)
        {
            // Unmapped types such as Structured and Vector throw here, before nullability is
            // considered.
            var type = ToClrType(sqlDbType);

            // Only value types are wrapped, because string and byte[] already allow null and
            // Nullable<> over a reference type would make MakeGenericType throw. For example, Int
            // with true gives int?, and VarBinary with true gives byte[].
            return isNullable && type.IsValueType
                ? typeof(Nullable<>).MakeGenericType(type)
                : type;
        }

        /// <summary>
        /// This has the same name as the public overload; the call above picks it by its single
        /// argument.
        /// </summary>
        private static Type ToClrType(this SqlDbType sqlDbType)
        {
            switch (sqlDbType)
            {
                case SqlDbType.BigInt:
                    return typeof(long);
                case SqlDbType.Binary:
                case SqlDbType.Image:
                // Timestamp is rowversion, an 8-byte binary value, so it comes back as byte[].
                case SqlDbType.Timestamp:
                case SqlDbType.VarBinary:
                    return typeof(byte[]);
                case SqlDbType.Bit:
                    return typeof(bool);
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NText:
                case SqlDbType.NVarChar:
                case SqlDbType.Text:
                case SqlDbType.VarChar:
                case SqlDbType.Xml:
                case SqlDbType.Json:
                    return typeof(string);
                // Date and SmallDateTime have no CLR type of their own and come back as DateTime.
                case SqlDbType.Date:
                case SqlDbType.DateTime:
                case SqlDbType.DateTime2:
                case SqlDbType.SmallDateTime:
                    return typeof(DateTime);
                case SqlDbType.DateTimeOffset:
                    return typeof(DateTimeOffset);
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney:
                    return typeof(decimal);
                case SqlDbType.Float:
                    return typeof(double);
                case SqlDbType.Int:
                    return typeof(int);
                case SqlDbType.Real:
                    return typeof(float);
                case SqlDbType.SmallInt:
                    return typeof(short);
                case SqlDbType.TinyInt:
                    return typeof(byte);
                case SqlDbType.Time:
                    return typeof(TimeSpan);
                case SqlDbType.UniqueIdentifier:
                    return typeof(Guid);
                // The CLR type of a sql_variant or UDT value depends on the value, so only object
                // fits them all.
                case SqlDbType.Variant:
                case SqlDbType.Udt:
                    return typeof(object);
                default:
                    throw new ArgumentOutOfRangeException(nameof(sqlDbType), sqlDbType,
                        "The SQL data type has no corresponding CLR type.");
            }
        }
    }
}
