/*
 * Checks both enum mappings at their edges: SMO members without a like-named SqlDbType member,
 * inputs with no counterpart that must throw, and the nullable rule for reference types.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Management.Smo;
using Xunit;

namespace Jalviro.Data.SqlServer.Tests
{
    public class TypeMappingTests
    {
        [Fact]
        public void SmoTypesWithoutAMemberOfTheSameNameMapToTheirMeaning()
        {
            Assert.Equal(SqlDbType.VarBinary, SqlDataType.VarBinaryMax.ToSqlDbType());
            Assert.Equal(SqlDbType.Udt, SqlDataType.Geography.ToSqlDbType());
            Assert.Equal(SqlDbType.Structured, SqlDataType.UserDefinedTableType.ToSqlDbType());
        }

        [Fact]
        public void SmoTypesWithNoCounterpartThrow()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => SqlDataType.None.ToSqlDbType());
            Assert.Throws<ArgumentOutOfRangeException>(() => SqlDataType.UserDefinedDataType.ToSqlDbType());
        }

        [Fact]
        public void NullableReferenceTypesComeBackAsTheyAre()
        {
            // byte[] is a reference type, so isNullable true leaves it as it is rather than
            // wrapping it in Nullable.
            Assert.Equal(typeof(byte[]), SqlDbType.VarBinary.ToClrType(true));
        }

        [Fact]
        public void SqlDbTypesWithNoClrTypeThrow()
        {
            // Structured and Vector are both reachable from SqlDataType, so chaining a table type
            // or vector through both mappings throws at the second step.
            Assert.Throws<ArgumentOutOfRangeException>(() => SqlDbType.Structured.ToClrType(false));
            Assert.Throws<ArgumentOutOfRangeException>(() => SqlDbType.Vector.ToClrType(false));
        }
    }
}
