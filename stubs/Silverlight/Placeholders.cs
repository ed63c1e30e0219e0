// Stand-in namespaces of Silverlight 2 that the project's files name only in `using` lines; each
// holds one of its real type names, empty.
namespace System.Windows.Ink
{
    public class StrokeCollection
    {
    }
}

namespace System.Windows.Documents
{
    public class LineBreak
    {
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
    }
}
