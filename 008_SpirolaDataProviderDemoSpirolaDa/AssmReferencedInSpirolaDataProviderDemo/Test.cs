using System.Diagnostics;

namespace AssmReferencedInSpirolaDataProviderDemo
{
    /// <summary>
    /// A class in an assembly of its own that the demo provider references, to show that a
    /// provider's own dependencies are loaded along with it.
    /// </summary>
    public class Test
    {
        /// <summary>
        /// Writes a trace line naming this assembly, the sign that it was loaded and called.
        /// </summary>
        public void DoSomething()
        {
            Trace.WriteLine(string.Format("{0}: Test.DoSomething called", typeof(Test).Assembly.GetName().Name));
        }
    }
}
