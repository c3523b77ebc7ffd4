namespace Solbetec.IO.Plugin
{
    public enum PluginDataTypes
    {
        /// <summary>
        /// Unknown is last, at 2, so a default value of 0 means Cad.
        /// </summary>
        Cad,
        SurveyData,
        Unknown
    } //EOF PluginDataTypes
} //EOF namespace
