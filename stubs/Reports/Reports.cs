// Stand-in for the crash reporter plug-in.
namespace Reports
{
    public static class Reports
    {
        /// <summary>Throws, as the reporter's test crash does.</summary>
        public static void ForceCrash() { throw new System.InvalidOperationException("Forced test crash"); }
    }
}
