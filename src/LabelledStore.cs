using System;
using System.Collections;
using System.IO;

/// <summary>
/// Holds the session of this till, read from session.lst in the data folder as one k=v~k=v line.
/// The label (activation key) is handed to the session but never written to the file.
/// </summary>
internal sealed class LabelledStore : ILabelled
{
    private SessionInfo session;

    public LabelledStore()
    {
        this.session = new SessionInfo("A", string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Reads the station, group and operator from the file, if there is one, and builds a new
    /// session with the given label. Missing values take the session's defaults.
    /// </summary>
    public void SetLabel(string label)
    {
        string station = null;
        string group = null;
        string operatorId = null;
        string file = PosData.PrinterStore.GetPrimaryText() + "session.lst";
        if (File.Exists(file))
        {
            StreamReader reader = File.OpenText(file);
            string line = reader.ReadLine();
            reader.Close();
            reader.Dispose();
            if (line != null)
            {
                SortedList list = KeyValueParser.ParseKeyValues(line);
                station = list["station"] as string;
                group = list["group"] as string;
                operatorId = list["operator"] as string;
            }
        }
        this.session = new SessionInfo(station, group, operatorId, label);
    }

    public SessionInfo GetSession()
    {
        return this.session;
    }

    /// <summary>
    /// Writes station, group and operator. The activation key is never written.
    /// </summary>
    public void Save()
    {
        string directory = PosData.PrinterStore.GetPrimaryText();
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        StreamWriter writer = File.CreateText(directory + "session.lst");
        writer.WriteLine("station=" + this.session.GetStationCode() + "~group=" + this.session.GetGroup() + "~operator=" + this.session.GetOperatorId());
        writer.Close();
        writer.Dispose();
    }
}
