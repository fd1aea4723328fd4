namespace UncleGED
{
    // handles a status message raised by the GedReader
    public delegate void StatusMessageEventHandler(object sender, StatusMessageArgs e);
}
