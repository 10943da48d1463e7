// Stands in for ExcelLibrary's record-level namespaces, which the game names in usings but
// takes nothing from. A namespace only exists in an assembly through a type, so each holds one
// internal placeholder.
namespace ExcelLibrary.BinaryFileFormat
{
    internal static class NamespacePlaceholder { }
}

namespace ExcelLibrary.BinaryDrawingFormat
{
    internal static class NamespacePlaceholder { }
}

namespace ExcelLibrary.CompoundDocumentFormat
{
    internal static class NamespacePlaceholder { }
}
