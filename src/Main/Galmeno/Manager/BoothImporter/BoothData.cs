namespace Main.Galmeno.Manager.BoothImporter
{
    /// <summary>
    /// The content of a .booth file: the exhibitor and, per booth item in order, its texture (LZ4), colour and video.
    /// </summary>
    public class BoothData
    {
        public string BoothExhibitorID;
        public ItemExportData[] ItemExportDatas = new ItemExportData[0];
    }

    public class ItemExportData
    {
        public int Id;
        public byte[] TextureBytes;
        public string ColorHEX;
        public string VideoURL;
    }
}
