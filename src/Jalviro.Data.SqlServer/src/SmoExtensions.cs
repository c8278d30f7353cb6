using System;
using System.Data;
using Humanizer;
using Microsoft.SqlServer.Management.Smo;

namespace Jalviro.Data.SqlServer
{
    /// <summary>
    /// Provides <see cref="Microsoft.SqlServer.Management.Smo"/>-related extension methods.
    /// </summary>
    public static class SmoExtensions
    {
        /// <summary>
        /// Gets the column's parent <see cref="Microsoft.SqlServer.Management.Smo.Table"/>.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The <see cref="Microsoft.SqlServer.Management.Smo.Table"/> object.</returns>
        public static Microsoft.SqlServer.Management.Smo.Table Table(this Column column)
        {
            // A column whose parent is not a Table, such as a view's column, makes this cast throw
            // InvalidCastException, and so does every method here that goes through Table(column).
            return (Microsoft.SqlServer.Management.Smo.Table) column.Parent;
        }

        /// <summary>
        /// Gets the column's full name. (i.e <c>Table.Column</c>) by default, with the
        /// <paramref name="includeSchemaName"/> including also the schema (i.e. <c>dbo.Table.Column</c>).
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <param name="includeSchemaName">Include the schema name in the output name.</param>
        /// <returns>The column's full name (i.e. <c>Table.Column</c>).</returns>
        public static string FullName(this Column column, bool includeSchemaName = false)
        {
            // With the schema this gives "dbo.Customer.Id", and without it "Customer.Id".
            return !includeSchemaName
                ? $"{Table(column).Name}.{column.Name}"
                : $"{Table(column).FullName()}.{column.Name}";
        }

        /// <summary>
        /// Gets the column's zero-based index ordinal starting at <c>0</c>.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>A zero-based index number for the column.</returns>
        public static int Ordinal(this Column column)
        {
            var table = Table(column);

            for (int index = 0, length = table.Columns.Count; index < length; index++)
            {
                // Only the same instance counts as a match. A column with the same name but
                // fetched through another object graph is not matched and ends in the exception
                // below.
                if (ReferenceEquals(table.Columns[index], column))
                {
                    return index;
                }
            }

            // Reached when the column is not in its parent's Columns collection.
            throw new IndexOutOfRangeException("The column's ordinal cannot be found.");
        }

        /// <summary>
        /// Gets the csharp variable name.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The csharp variable name.</returns>
        public static string CSharpVariableName(this Column column)
        {
            // Only the first character is lowered and the rest is kept as is, so "CustomerId"
            // becomes "customerId". An empty name throws on Name[0].
            return $"{char.ToLower(column.Name[0])}{column.Name.Substring(1)}";
        }

        /// <summary>
        /// Gets the csharp field name.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The csharp field name.</returns>
        public static string CSharpFieldName(this Column column)
        {
            // For example "CustomerId" becomes "_customerId".
            return $"_{CSharpVariableName(column)}";
        }

        /// <summary>
        /// Gets the sql parameter name (i.e. <c>"@name"</c>).
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The sql parameter name (i.e. <c>"@name"</c>).</returns>
        public static string SqlParameterName(this Column column)
        {
            // For example "CustomerId" becomes "@customerId".
            return $"@{CSharpVariableName(column)}";
        }

        /// <summary>
        /// Gets the column's SQL data type in lower-case. (i.e. <c>"varchar(40)"</c>).
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <param name="includeLength">Includes the length in the SQL data type name.</param>
        /// <returns>The column's SQL data type name.</returns>
        public static string GetSqlDataType(this Column column, bool includeLength = true)
        {
            // The type text comes from the SMO DataType's string form, and the length suffix is
            // appended after lowering.
            var result = column.DataType.ToString().ToLowerInvariant();

            if (includeLength)
            {
                result += ToLengthDeclaration(column);
            }

            return result;
        }

        /// <summary>
        /// Gets the column's SQL data type in upper-case. (i.e. <c>"VARCHAR(40)"</c>).
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <param name="includeLength">Includes the length in the SQL data type name.</param>
        /// <returns>The column's SQL data type name.</returns>
        public static string GetSqlDataTypeUpper(this Column column, bool includeLength = true)
        {
            // The suffix is appended after upper-casing, so "(MAX)" stays upper-case in both
            // methods.
            var result = column.DataType.ToString().ToUpperInvariant();

            if (includeLength)
            {
                result += ToLengthDeclaration(column);
            }

            return result;
        }

        /// <summary>
        /// Gets the column's maximum length.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The column's maximum length.</returns>
        public static int Length(this Column column)
        {
            return column.DataType.MaximumLength;
        }

        /// <summary>
        /// Checks whether the column's data type has a numeric type or not.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>Whether or not the column's data type has a numeric type.</returns>
        public static bool HasANumericType(this Column column)
        {
            return column.DataType.IsNumericType;
        }

        /// <summary>
        /// Gets the column's numeric precision.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The column's numeric precision.</returns>
        public static int GetPrecision(this Column column)
        {
            return column.DataType.NumericPrecision;
        }

        /// <summary>
        /// Gets the name of the column's corresponding .Net data type.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The column's .Net data type name.</returns>
        public static string NetDataType(this Column column)
        {
            // Type.ToString gives the full type name, for example "System.Int32", and for a
            // nullable type "System.Nullable`1[System.Int32]".
            return column.GetNetType().ToString();
        }

        /// <summary>
        /// Gets the column's sql parameter declaration string.
        /// (i.e.: <c>"@id INT"</c>, <c>"@email VARCHAR(40)"</c>, <c>"@enabled BIT =NULL"</c>).
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The column's sql parameter declaration string.</returns>
        public static string GetSqlParameterDeclaration(this Column column)
        {
            // Uses the upper-case type with its length, for example "@email VARCHAR(40)".
            var result = $"{column.SqlParameterName()} {column.GetSqlDataTypeUpper()}";

            // Nullable columns get a NULL default so callers may omit the argument. There is no
            // space after "=", as in "@enabled BIT =NULL".
            if (column.Nullable)
            {
                result += " =NULL";
            }

            return result;
        }

        /// <summary>
        /// Gets the column's extended property.
        /// </summary>
        /// <param name="column">The column object.</param>
        /// <returns>The column's extended description or <c>null</c>.</returns>
        public static string Description(this Column column)
        {
            string result = null;

            // The first MS_Description property wins, and the method returns null when there is
            // none.
            foreach (ExtendedProperty extendedProperty in column.ExtendedProperties)
            {
                if (IsMSDescription(extendedProperty))
                {
                    result = extendedProperty.Value.ToString();
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the column's numeric scale (places to the right of the decimal point).
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The column's numeric scale.</returns>
        public static int GetScale(this Column column)
        {
            return column.DataType.NumericScale;
        }

        /// <summary>
        /// Checks whether the column's data type has a string type or not.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>Whether or not the column's data type has a string type.</returns>
        public static bool HasAStringType(this Column column)
        {
            return column.DataType.IsStringType;
        }

        /// <summary>
        /// Gets the column's corresponding .Net data type.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The column's corresponding .Net data type.</returns>
        public static Type GetNetType(this Column column)
        {
            // The column's nullability is passed on so the mapped CLR type can depend on it.
            return column.ToSqlDataType().ToClrType(column.Nullable);
        }

        /// <summary>
        /// Gets the column's corresponding SQL data type.
        /// </summary>
        /// <param name="column">The column object to process.</param>
        /// <returns>The column's corresponding SQL data type.</returns>
        public static SqlDbType ToSqlDataType(this Column column)
        {
            return column.DataType.SqlDataType.ToSqlDbType();
        }

        private static string ToLengthDeclaration(this Column column)
        {
            // The sysname type never gets a length suffix. This check runs before the switch, so
            // whatever SqlDbType sysname maps to never reaches the length cases.
            if (column.DataType.SqlDataType == SqlDataType.SysName)
            {
                return string.Empty;
            }

            switch (column.ToSqlDataType())
            {
                case SqlDbType.Binary:
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NVarChar:
                case SqlDbType.VarBinary:
                case SqlDbType.VarChar:
                    // A MaximumLength of -1 stands for the MAX size, so varchar(40) gives "(40)"
                    // and varchar(max) gives "(MAX)".
                    return Length(column) != -1
                        ? $"({Length(column)})"
                        : "(MAX)";
                case SqlDbType.Float:
                    // Float carries its precision only, for example "(53)".
                    return $"({column.DataType.NumericPrecision})";
                case SqlDbType.Decimal:
                    // Decimal carries precision and scale, for example decimal(18,2) gives
                    // "(18,2)".
                    return
                        $"({column.DataType.NumericPrecision},{column.DataType.NumericScale})";
                // Types such as int, bit or datetime get no suffix.
                default:
                    return string.Empty;
            }
        }

        private static bool IsMSDescription(this ExtendedProperty extendedProperty)
        {
            // The property name is matched ordinally and without regard to case.
            return extendedProperty.Name.Equals("MS_Description",
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the table pluralized name.
        /// </summary>
        /// <param name="table">The <see cref="Microsoft.SqlServer.Management.Smo.Table"/> level to process.</param>
        /// <returns>The table pluralized name.</returns>
        public static string PluralName(this Microsoft.SqlServer.Management.Smo.Table table)
        {
            // Passing true tells Humanizer the name is already singular, so a table already named
            // in the plural may be pluralized again.
            return table.Name.Pluralize(true);
        }

        /// <summary>
        /// Gets the table name preceded by it's schema. (i.e. <c>"dbo.Customer"</c>)
        /// </summary>
        /// <param name="table">The <see cref="Microsoft.SqlServer.Management.Smo.Table"/> level to process.</param>
        /// <returns>The schema + table's name.</returns>
        public static string FullName(this Microsoft.SqlServer.Management.Smo.Table table)
        {
            // Schema and name are joined without brackets, for example "dbo.Customer".
            return $"{table.Schema}.{table.Name}";
        }

        /// <summary>
        /// Gets the table name preceded by it's schema surrounded with square brackets
        /// (i.e. <c>"[dbo].[Customer]"</c>).
        /// </summary>
        /// <param name="table">The table object to process.</param>
        /// <returns>The schema + table's name.</returns>
        public static string FullQualifiedName(this Microsoft.SqlServer.Management.Smo.Table table)
        {
            // The square brackets let names with spaces or reserved words be used in generated
            // SQL, for example "[dbo].[Customer]".
            return $"[{table.Schema}].[{table.Name}]";
        }

        /// <summary>
        /// Gets the table description.
        /// </summary>
        /// <param name="table">The table object.</param>
        /// <returns>The table extended description or <c>null</c>.</returns>
        public static string Description(this Microsoft.SqlServer.Management.Smo.Table table)
        {
            string result = null;

            // The first MS_Description property wins, and the method returns null when there is
            // none.
            foreach (ExtendedProperty extendedProperty in table.ExtendedProperties)
            {
                if (IsMSDescription(extendedProperty))
                {
                    result = extendedProperty.Value.ToString();
                    break;
                }
            }

            return result;
        }
    }
}
