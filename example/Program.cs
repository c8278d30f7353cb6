/*
 * Builds an in-memory Customer table of four columns through an SMO server object that never
 * connects, gives the table and the Email column descriptions, then prints the library's naming,
 * type and description results. The columns are added in the order Id, Email, Notes, Balance, so
 * the printed ordinals follow that order.
 */
using System;
using Jalviro.Data.SqlServer;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Sdk.Sfc;
using Microsoft.SqlServer.Management.Smo;

namespace Jalviro.Data.SqlServer.Example
{
    /// <summary>
    /// Builds the table <c>dbo.Customer</c> in SMO's offline mode, with no SQL Server,
    /// and prints what the library's calls return for it and for each of its columns.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the example.
        /// </summary>
        public static void Main()
        {
            // The version is set on the connection instead of being read from a server, and the
            // next line reaches the connection context through the ISfcHasConnection interface to
            // switch it offline.
            var server = new Server(new ServerConnection { ServerVersion = new ServerVersion(16, 0) });
            ((ISfcHasConnection)server).ConnectionContext.Mode = SfcConnectionContextMode.Offline;
            var table = new Table(new Database(server, "Shop"), "Customer", "dbo");
            // The extended property named MS_Description is the text printed later as the table's
            // description.
            table.ExtendedProperties.Add(new ExtendedProperty(table, "MS_Description", "A shop's customer."));

            // Email is built apart from the others so its own extended property can be attached
            // before it joins the table.
            var email = new Column(table, "Email", DataType.VarChar(40)) { Nullable = true };
            email.ExtendedProperties.Add(new ExtendedProperty(email, "MS_Description", "Where we write to."));
            var notes = DataType.NVarCharMax;
            // The tests show a column with this length rendering as NVARCHAR(MAX).
            notes.MaximumLength = -1;
            table.Columns.Add(new Column(table, "Id", DataType.Int) { Nullable = false });
            table.Columns.Add(email);
            table.Columns.Add(new Column(table, "Notes", notes) { Nullable = true });
            // The arguments are scale then precision, as the tests' DECIMAL(10,2) result for the
            // same call shows.
            table.Columns.Add(new Column(table, "Balance", DataType.Decimal(2, 10)) { Nullable = false });

            Console.WriteLine($"{table.FullName()} {table.FullQualifiedName()}, plural {table.PluralName()}, " +
                $"description: {table.Description()}");

            // Declaring the loop variable as Column gives each item the static type the extension
            // methods are called on.
            foreach (Column column in table.Columns)
            {
                Console.WriteLine($"{column.Ordinal()} {column.FullName(true)}: {column.GetSqlDataTypeUpper()} " +
                    $"({column.GetSqlDataType(false)}), {column.ToSqlDataType()}, {column.NetDataType()}, " +
                    $"length {column.Length()}, precision {column.GetPrecision()}, scale {column.GetScale()}, " +
                    $"numeric {column.HasANumericType()}, string {column.HasAStringType()}");
                // Only Email carries a description, so the other three columns print (none).
                Console.WriteLine($"  {column.CSharpVariableName()} {column.CSharpFieldName()} " +
                    $"{column.GetSqlParameterDeclaration()}, description: {column.Description() ?? "(none)"}");
            }
        }
    }
}
