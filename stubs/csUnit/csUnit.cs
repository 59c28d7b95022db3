// Stand-in for the csUnit test framework, which no package registry serves. It holds only what
// the fixtures use and hands the work on to NUnit: the attributes derive from NUnit's, and Assert
// forwards to NUnit's Assert, so `dotnet test` with the NUnit adapter runs the fixtures.
namespace csUnit
{
    public class TestFixtureAttribute : NUnit.Framework.TestFixtureAttribute
    {
    }

    public class TestAttribute : NUnit.Framework.TestAttribute
    {
    }

    public static class Assert
    {
        /// <summary>
        /// csUnit's assertion of equality, expected value first.
        /// </summary>
        public static new void Equals(object expected, object actual)
        {
            NUnit.Framework.Assert.AreEqual(expected, actual);
        }

        public static void Null(object actual)
        {
            NUnit.Framework.Assert.IsNull(actual);
        }
    }
}
