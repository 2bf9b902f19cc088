namespace ConfigPritetro
{
    /// <summary>
    /// Paths of the files of the application to configure. They are plain file names, so they
    /// resolve against the folder this program is launched from.
    /// </summary>
    public static class Utils
    {
        public static string GetTerrainDataPath()
        {
            return "terrainData.txt";
        }

        public static string GetConfigPath()
        {
            return "config.json";
        }
    }
}
