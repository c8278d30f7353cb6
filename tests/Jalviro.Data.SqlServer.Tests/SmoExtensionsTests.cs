/*
 * Exercises the SMO extension methods against an offline Customer table of eight columns that the
 * constructor builds afresh, since xUnit creates a new instance for each test. Tests look columns
 * up by name and assert naming, SQL type text, parameter declarations, type facts, mapped types
 * and descriptions.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Sdk.Sfc;
using Microsoft.SqlServer.Management.Smo;
using Xunit;

namespace Jalviro.Data.SqlServer.Tests
{
    public class SmoExtensionsTests
    {
        /// <summary>
        /// Every helper and test reads this one table; properties a test adds to it go away with
        /// its instance.
        /// </summary>
        private readonly Table _table;

        public SmoExtensionsTests()
        {
            var server = new Server(new ServerConnection { ServerVersion = new ServerVersion(16, 0) });
            ((ISfcHasConnection)server).ConnectionContext.Mode = SfcConnectionContextMode.Offline;
            _table = new Table(new Database(server, "Shop"), "Customer", "dbo");

            // Notes, Score and Login cover three length rules: -1 renders as (MAX), Float shows
            // its precision 53 rather than its length 8, and SysName shows no length although 128
            // is set.
            var notes = DataType.NVarCharMax;
            notes.MaximumLength = -1;
            var score = new DataType(SqlDataType.Float, 53) { MaximumLength = 8 };
            var login = DataType.SysName;
            login.MaximumLength = 128;
            // The add order fixes each column's position, starting from zero with Id, so Email is
            // at 1.
            AddColumn("Id", DataType.Int, false);
            AddColumn("Email", DataType.VarChar(40), true);
            AddColumn("Notes", notes, true);
            AddColumn("Balance", DataType.Decimal(2, 10), false);
            AddColumn("Rate", DataType.Numeric(2, 10), true);
            AddColumn("Login", login, false);
            AddColumn("Score", score, false);
            AddColumn("Hash", DataType.VarBinary(16), false);
        }

        private Column Column(string name)
        {
            return _table.Columns[name];
        }

        private void AddColumn(string name, DataType dataType, bool nullable)
        {
            // Each column is parented to _table and also added to its collection; the stray column
            // in a later test is only parented.
            _table.Columns.Add(new Column(_table, name, dataType) { Nullable = nullable });
        }

        [Fact]
        public void WhereAColumnStands()
        {
            var email = Column("Email");

            Assert.Same(_table, email.Table());
            // Without the flag the schema is left out; with true it comes first, giving
            // dbo.Customer.Email.
            Assert.Equal("Customer.Email", email.FullName());
            Assert.Equal("dbo.Customer.Email", email.FullName(true));
            Assert.Equal(1, email.Ordinal());
        }

        [Fact]
        public void OrdinalOfAColumnNotInItsTableThrows()
        {
            // The column names _table as its parent but is never added to Columns, so no position
            // can be found for it.
            var stray = new Column(_table, "Stray", DataType.Int);

            Assert.Throws<IndexOutOfRangeException>(() => stray.Ordinal());
        }

        [Fact]
        public void NamesAGeneratorWrites()
        {
            var email = Column("Email");

            // All three names come from Email: first letter lowered, then an underscore or an @
            // prefix.
            Assert.Equal("email", email.CSharpVariableName());
            Assert.Equal("_email", email.CSharpFieldName());
            Assert.Equal("@email", email.SqlParameterName());
        }

        [Fact]
        public void SqlTypeTextAndParameterDeclarations()
        {
            Assert.Equal("varchar(40)", Column("Email").GetSqlDataType());
            // Passing false drops the (40) length.
            Assert.Equal("varchar", Column("Email").GetSqlDataType(false));
            Assert.Equal("VARCHAR(40)", Column("Email").GetSqlDataTypeUpper());
            Assert.Equal("@id INT", Column("Id").GetSqlParameterDeclaration());
            // Email is nullable, so its declaration gets the =NULL default that the non-nullable
            // Id lacks.
            Assert.Equal("@email VARCHAR(40) =NULL", Column("Email").GetSqlParameterDeclaration());
        }

        [Fact]
        public void LengthDeclarationFollowsEachTypesRule()
        {
            Assert.Equal("NVARCHAR(MAX)", Column("Notes").GetSqlDataTypeUpper());
            Assert.Equal("DECIMAL(10,2)", Column("Balance").GetSqlDataTypeUpper());
            Assert.Equal("NUMERIC(10,2)", Column("Rate").GetSqlDataTypeUpper());
            Assert.Equal("INT", Column("Id").GetSqlDataTypeUpper());
            Assert.Equal("@score FLOAT(53)", Column("Score").GetSqlParameterDeclaration());
            Assert.Equal("@hash VARBINARY(16)", Column("Hash").GetSqlParameterDeclaration());
            Assert.Equal("@login SYSNAME", Column("Login").GetSqlParameterDeclaration());
        }

        [Fact]
        public void TypeFacts()
        {
            // The length, precision and scale are those passed to VarChar(40) and Decimal(2, 10).
            Assert.Equal(40, Column("Email").Length());
            Assert.Equal(10, Column("Balance").GetPrecision());
            Assert.Equal(2, Column("Balance").GetScale());
            Assert.True(Column("Balance").HasANumericType());
            Assert.False(Column("Balance").HasAStringType());
        }

        [Fact]
        public void SqlDbTypeAndNetType()
        {
            Assert.Equal(SqlDbType.VarChar, Column("Email").ToSqlDataType());
            // Login's SysName maps to NVarChar, and nullable Rate's Numeric maps to decimal
            // wrapped as decimal?.
            Assert.Equal(SqlDbType.NVarChar, Column("Login").ToSqlDataType());
            Assert.Equal("System.Int32", Column("Id").NetDataType());
            // Email is nullable, but string is a reference type and comes back unwrapped.
            Assert.Equal("System.String", Column("Email").NetDataType());
            Assert.Equal("System.Decimal", Column("Balance").NetDataType());
            Assert.Equal(typeof(decimal?), Column("Rate").GetNetType());
        }

        [Fact]
        public void Descriptions()
        {
            var email = Column("Email");
            email.ExtendedProperties.Add(new ExtendedProperty(email, "MS_Description", "Where we write to."));
            // The lowercase property name is still found, as the assertion below on the table's
            // description shows.
            _table.ExtendedProperties.Add(new ExtendedProperty(_table, "ms_description", "A shop's customer."));

            Assert.Equal("Where we write to.", email.Description());
            Assert.Equal("A shop's customer.", _table.Description());
            // A column with no such property gives null rather than an empty text.
            Assert.Null(Column("Id").Description());
        }

        [Fact]
        public void TableNames()
        {
            // The plural appends s; the full name joins schema and table, and the qualified name
            // brackets each part.
            Assert.Equal("Customers", _table.PluralName());
            Assert.Equal("dbo.Customer", _table.FullName());
            Assert.Equal("[dbo].[Customer]", _table.FullQualifiedName());
        }
    }
}
