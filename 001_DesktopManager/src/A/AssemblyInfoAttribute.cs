/*
 * Attribute taking one string argument, which its constructor discards without storing.
 */
namespace A
{
    class AssemblyInfoAttribute : System.Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
