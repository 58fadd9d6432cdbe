namespace Tests
{
    /// <summary>
    /// Run by SettingsTest as a separate process: prints the last workspace id and the scroll
    /// position of the map given as argument, as Common.ConfigHelper reads them.
    /// </summary>
    public static class IniReader
    {
        public static void Main(string[] args)
        {
            System.Console.Write(Common.ConfigHelper.GetLastDralaTorId() + ";" + Common.ConfigHelper.GetPageScrollPos(new Business.BusinessModel.MapModel { identifier = args[0] }));
        }
    }
}
