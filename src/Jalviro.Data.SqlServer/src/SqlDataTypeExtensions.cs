/*
 * Translates SMO's SqlDataType enumeration into ADO.NET's SqlDbType, the type SqlClient parameters
 * are declared with, through one switch in which each case returns. SMO members that name a form
 * of one base type collapse onto it: MAX variants onto their plain type, Numeric onto Decimal,
 * SysName onto NVarChar. Spatial, hierarchy and CLR types share Udt, table types become
 * Structured, and every member not listed throws.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Management.Smo;

namespace Jalviro.Data.SqlServer
{
    /// <summary>
    /// Provides <see cref="Microsoft.SqlServer.Management.Smo.SqlDataType"/>-related extension methods.
    /// </summary>
    public static class SqlDataTypeExtensions
    {
        /// <summary>
        /// Gets the <see cref="System.Data.SqlDbType"/> of the same meaning as the SMO data type
        /// (i.e. <c>VarCharMax</c> gives <c>VarChar</c>, <c>SysName</c> gives <c>NVarChar</c>).
        /// </summary>
        /// <param name="sqlDataType">The SMO data type to process.</param>
        /// <returns>The corresponding <see cref="System.Data.SqlDbType"/>.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The data type has no corresponding
        /// <see cref="System.Data.SqlDbType"/> (i.e. <c>None</c>, <c>UserDefinedDataType</c>).</exception>
        public static SqlDbType ToSqlDbType(this SqlDataType sqlDataType)
        {
            // No case falls through to code below the switch; each one returns or throws.
            switch (sqlDataType)
            {
                case SqlDataType.BigInt:
                    return SqlDbType.BigInt;
                case SqlDataType.Binary:
                    return SqlDbType.Binary;
                case SqlDataType.Bit:
                    return SqlDbType.Bit;
                case SqlDataType.Char:
                    return SqlDbType.Char;
                case SqlDataType.Date:
                    return SqlDbType.Date;
                case SqlDataType.DateTime:
                    return SqlDbType.DateTime;
                case SqlDataType.DateTime2:
                    return SqlDbType.DateTime2;
                case SqlDataType.DateTimeOffset:
                    return SqlDbType.DateTimeOffset;
                // SqlDbType has no Numeric member, and decimal and numeric are the same type in
                // SQL Server, so both give Decimal.
                case SqlDataType.Decimal:
                case SqlDataType.Numeric:
                    return SqlDbType.Decimal;
                case SqlDataType.Float:
                    return SqlDbType.Float;
                case SqlDataType.Image:
                    return SqlDbType.Image;
                case SqlDataType.Int:
                    return SqlDbType.Int;
                // Json and Vector have like-named SqlDbType members, but the tests expect Vector
                // to have no CLR type in the next mapping step.
                case SqlDataType.Json:
                    return SqlDbType.Json;
                case SqlDataType.Money:
                    return SqlDbType.Money;
                case SqlDataType.NChar:
                    return SqlDbType.NChar;
                case SqlDataType.NText:
                    return SqlDbType.NText;
                // SysName is SQL Server's alias for nvarchar(128), so it passes as NVarChar; the
                // tests check this through the Login column.
                case SqlDataType.NVarChar:
                case SqlDataType.NVarCharMax:
                case SqlDataType.SysName:
                    return SqlDbType.NVarChar;
                case SqlDataType.Real:
                    return SqlDbType.Real;
                case SqlDataType.SmallDateTime:
                    return SqlDbType.SmallDateTime;
                case SqlDataType.SmallInt:
                    return SqlDbType.SmallInt;
                case SqlDataType.SmallMoney:
                    return SqlDbType.SmallMoney;
                case SqlDataType.Text:
                    return SqlDbType.Text;
                case SqlDataType.Time:
                    return SqlDbType.Time;
                case SqlDataType.Timestamp:
                    return SqlDbType.Timestamp;
                case SqlDataType.TinyInt:
                    return SqlDbType.TinyInt;
                case SqlDataType.UniqueIdentifier:
                    return SqlDbType.UniqueIdentifier;
                // SqlDbType has no MAX members; a MAX value is expressed by a parameter's size, so
                // VarBinaryMax and VarCharMax share their plain type.
                case SqlDataType.VarBinary:
                case SqlDataType.VarBinaryMax:
                    return SqlDbType.VarBinary;
                case SqlDataType.VarChar:
                case SqlDataType.VarCharMax:
                    return SqlDbType.VarChar;
                case SqlDataType.Variant:
                    return SqlDbType.Variant;
                case SqlDataType.Vector:
                    return SqlDbType.Vector;
                case SqlDataType.Xml:
                    return SqlDbType.Xml;
                // HierarchyId, Geometry and Geography are CLR types in SQL Server, so like
                // UserDefinedType they go as Udt.
                case SqlDataType.UserDefinedType:
                case SqlDataType.HierarchyId:
                case SqlDataType.Geometry:
                case SqlDataType.Geography:
                    return SqlDbType.Udt;
                // A table type is passed as a table-valued parameter, which SqlClient declares as
                // Structured.
                case SqlDataType.UserDefinedTableType:
                    return SqlDbType.Structured;
                // Reached by None, by UserDefinedDataType and by any SMO member not listed above;
                // the exception carries the unmatched value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(sqlDataType), sqlDataType,
                        "The SQL data type has no corresponding SqlDbType.");
            }
        }
    }
}
