using Interop = System.Runtime.InteropServices;

namespace Ionic.Zip
{
    /// <summary>
    /// An enum that provides the various options that can be used with the
    /// SelfExtractor.
    /// </summary>
    /// 
    /// <remarks> 
    /// This enum describes the flavor of the self-extracting archive produced.  
    /// </remarks>
    public enum SelfExtractorFlavor
    {
        /// <summary>
        /// A self-extractor that provides a command-line interface.
        /// </summary>
        ConsoleApplication = 0,

        /// <summary>
        /// A self-extractor that provides a graphical user interface.
        /// </summary>
        WinFormsApplication = 1,
    }
}
