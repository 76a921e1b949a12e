using System;
using System.IO;

/// <summary>
/// Local printer settings of this till, kept in printer.lst in the data folder: the settings record
/// on the first line and the receipt counter on the second. The primary text is the data folder,
/// the secondary text the station code. Nothing here is broadcast.
/// </summary>
internal sealed class TextSettingsStore : ITextSettings
{
    private readonly ReceiptPrinterSettings settings = new ReceiptPrinterSettings();
    private string primaryText;
    private string secondaryText;
    private string file;
    private int counter;

    public TextSettingsStore()
    {
    }

    public string GetPrimaryText()
    {
        return this.primaryText;
    }

    public string GetSecondaryText()
    {
        return this.secondaryText;
    }

    public void SetSecondaryText(string text)
    {
        this.secondaryText = text;
    }

    /// <summary>
    /// Sets the data folder and loads the settings file from it, if there is one. A missing second
    /// line leaves the counter as it is.
    /// </summary>
    public void SetPrimaryText(string text)
    {
        this.primaryText = text;
        this.file = this.primaryText + "printer.lst";
        if (File.Exists(this.file))
        {
            StreamReader reader = File.OpenText(this.file);
            string line = reader.ReadLine();
            if (line != null)
            {
                this.settings.Deserialize(line);
            }
            line = reader.ReadLine();
            if (line != null)
            {
                this.counter = Convert.ToInt32(line);
            }
            reader.Close();
            reader.Dispose();
        }
    }

    public ReceiptPrinterSettings GetSettings()
    {
        return this.settings;
    }

    public void Save()
    {
        if (!Directory.Exists(this.primaryText))
        {
            Directory.CreateDirectory(this.primaryText);
        }
        StreamWriter writer = File.CreateText(this.file);
        writer.WriteLine(this.settings.Serialize());
        writer.WriteLine(this.counter);
        writer.Close();
        writer.Dispose();
    }

    /// <summary>
    /// The station code.
    /// </summary>
    public string GetDefaultName()
    {
        return this.secondaryText;
    }

    /// <summary>
    /// The station code followed by the next counter value, for example "A17". The counter is
    /// saved at once, so a crash cannot hand out the same number twice.
    /// </summary>
    public string GetNextName()
    {
        this.counter++;
        this.Save();
        return this.secondaryText + this.counter;
    }
}
