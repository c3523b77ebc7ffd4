namespace IOTester
{
    public partial class ExportPorts
    {
        /// <summary>
        /// Dispose: a file still open is finished and closed.
        /// </summary>
        private void fq()
        {
            if (m_bFileOpen)
                CloseFile();
        }
    }
}
