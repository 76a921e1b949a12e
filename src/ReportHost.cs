using FenveVik.Data.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

/// <summary>
/// Cache of finished sales keyed by GetTicketNumber(), synchronised with other tills on the report
/// channel the same way as ItemCache. Sales are not removed one at a time; Clear empties the cache
/// and is broadcast.
/// </summary>
internal sealed class ReportHost : IReportHost
{
    private readonly SortedList<string, Sale> sales = new SortedList<string, Sale>();
    private string directory;
    private string file;
    private SettingsBroadcaster session;
    private System.Threading.Timer timer;
    private int cycle;
    private volatile bool stopped;
    private ReportHandler onChanged;

    public ReportHost()
    {
    }

    /// <summary>
    /// Returns false when the key is already present. Only a Dirty sale is announced as an add.
    /// </summary>
    public bool TryAddReport(Sale value)
    {
        bool added = false;
        SortedList<string, Sale> sales = this.sales;
        lock (sales)
        {
            if (!this.sales.ContainsKey(value.GetTicketNumber()))
            {
                if (value.Dirty)
                {
                    value.Dirty = false;
                    this.notify(value, DBActions.add);
                }
                this.sales.Add(value.GetTicketNumber(), value);
                added = true;
            }
        }
        return added;
    }

    public Sale FindReport(string gid)
    {
        SortedList<string, Sale> sales = this.sales;
        lock (sales)
        {
            if (this.sales.ContainsKey(gid))
            {
                return this.sales[gid];
            }
        }
        return null;
    }

    public List<Sale> Snapshot()
    {
        List<Sale> list;
        SortedList<string, Sale> sales = this.sales;
        lock (sales)
        {
            list = new List<Sale>(this.sales.Values);
        }
        return list;
    }

    /// <summary>
    /// Empties the local list and tells other tills to clear theirs. Peers receive this on the text
    /// channel, not as a per-sale remove.
    /// </summary>
    public void Clear()
    {
        SortedList<string, Sale> sales = this.sales;
        lock (sales)
        {
            this.sales.Clear();
            this.sendClear();
        }
    }

    public void AddReportHandler(ReportHandler onChanged)
    {
        this.onChanged += onChanged;
    }

    public void RemoveReportHandler(ReportHandler onChanged)
    {
        this.onChanged -= onChanged;
    }

    /// <summary>
    /// Must run before use. The first one-shot tick fires one second after connecting.
    /// </summary>
    public void ConnectReport(string directory, SettingsBroadcaster session)
    {
        this.directory = directory;
        this.file = this.directory + "report.lst";
        this.session = session;
        this.timer = new System.Threading.Timer(new TimerCallback(this.tick), null, 1000, Timeout.Infinite);
        this.cycle = 0;
        this.stopped = false;
    }

    /// <summary>
    /// Stops the timer and saves. It does not empty the list.
    /// </summary>
    public void CloseReport()
    {
        this.stopped = true;
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);
        this.save();
    }

    /// <summary>
    /// With reset false, fetches the file from a peer before loading it.
    /// </summary>
    public void LoadReport(bool reset)
    {
        if (!reset)
        {
            string request = string.Concat(new object[] { StringTable.qz(-445527359), this.session.GetSourceName(), StringTable.qz(-445527317), this.session.GetSessionId() });
            if (this.session.SendReportText(request, true))
            {
                FileReceiver.ReceiveFile(this.file, this.session.GetSessionId());
            }
        }
        this.load();
    }

    private void sendClear()
    {
        this.session.SendReportText(StringTable.qz(-445525124), false);
    }

    private void notify(Sale value, DBActions action)
    {
        value.DbAction = action;
        this.session.ApplyReport(value);
        value.DbAction = DBActions.none;
    }

    /// <summary>
    /// Broadcasts each sale edited locally since the last tick as an update, then clears its Dirty
    /// flag.
    /// </summary>
    private void sendEdits()
    {
        List<Sale> list = this.Snapshot();
        foreach (Sale sale in list)
        {
            if (sale.Dirty)
            {
                sale.Dirty = false;
                this.notify(sale, DBActions.update);
            }
        }
    }

    /// <summary>
    /// Applies queued remote changes. Duplicates and unknown keys are ignored, but handlers are
    /// still called.
    /// </summary>
    private void apply()
    {
        Sale sale = this.session.GetReport();
        while (sale != null)
        {
            switch (sale.DbAction)
            {
                case DBActions.add:
                    lock (this.sales)
                    {
                        if (!this.sales.ContainsKey(sale.GetTicketNumber()))
                        {
                            sale.DbAction = DBActions.none;
                            this.sales.Add(sale.GetTicketNumber(), sale);
                        }
                    }
                    break;

                case DBActions.update:
                    lock (this.sales)
                    {
                        if (this.sales.ContainsKey(sale.GetTicketNumber()))
                        {
                            sale.DbAction = DBActions.none;
                            // Updates the existing instance in place so references already held
                            // stay valid.
                            this.sales[sale.GetTicketNumber()].CopyFrom(sale);
                        }
                    }
                    break;

                case DBActions.remove:
                    lock (this.sales)
                    {
                        if (this.sales.ContainsKey(sale.GetTicketNumber()))
                        {
                            sale.DbAction = DBActions.none;
                            this.sales.Remove(sale.GetTicketNumber());
                        }
                    }
                    break;
            }
            if (this.onChanged != null)
            {
                this.onChanged(sale);
            }
            sale = this.session.GetReport();
        }
    }

    /// <summary>
    /// Handles file requests by saving and then sending the file. A clear message empties the list
    /// without broadcasting again, so it does not echo back.
    /// </summary>
    private void decodeMessages()
    {
        string message = this.session.GetReportText();
        while (message != null)
        {
            SortedList list = KeyValueParser.ParseKeyValues(message);
            int index = list.IndexOfKey(StringTable.qz(-445527304));
            if (index > -1)
            {
                string command = list.GetByIndex(index) as string;
                if (command.Equals(StringTable.qz(-445527306)))
                {
                    this.save();
                    string host = list[StringTable.qz(-445527417)] as string;
                    int port = Convert.ToInt32(list[StringTable.qz(-445527401)] as string);
                    FileSender.SendFile(this.file, host, port);
                }
                else if (command.Equals(StringTable.qz(-445525124)))
                {
                    lock (this.sales)
                    {
                        this.sales.Clear();
                    }
                }
            }
            message = this.session.GetReportText();
        }
    }

    /// <summary>
    /// One-second tick. Errors are swallowed and the timer is re-armed until the store is
    /// stopped. A save happens every 60 ticks, and on the next tick after one that failed.
    /// </summary>
    private void tick(object state)
    {
        try
        {
            this.sendEdits();
            this.apply();
            this.decodeMessages();
            this.cycle++;
            if (this.cycle >= 60)
            {
                this.save();
                this.cycle = 0;
            }
        }
        catch
        {
        }
        if (!this.stopped)
        {
            this.timer.Change(1000, Timeout.Infinite);
        }
    }

    /// <summary>
    /// One line per record. Duplicate keys are skipped. If there is no file, the list starts
    /// empty.
    /// </summary>
    private void load()
    {
        if (!Directory.Exists(this.directory))
        {
            Directory.CreateDirectory(this.directory);
        }
        if (File.Exists(this.file))
        {
            StreamReader reader = File.OpenText(this.file);
            try
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    Sale value = new Sale();
                    value.Deserialize(line);
                    this.TryAddReport(value);
                }
            }
            finally
            {
                reader.Close();
                reader.Dispose();
            }
        }
        else
        {
            this.buildDefaults();
        }
    }

    /// <summary>
    /// Rewrites the file from a snapshot, one save at a time.
    /// </summary>
    private void save()
    {
        if (!Directory.Exists(this.directory))
        {
            Directory.CreateDirectory(this.directory);
        }
        lock (this.sales)
        {
            StreamWriter writer = File.CreateText(this.file);
            try
            {
                List<Sale> list = this.Snapshot();
                foreach (Sale sale in list)
                {
                    writer.WriteLine(sale.Serialize());
                }
            }
            finally
            {
                writer.Close();
                writer.Dispose();
            }
        }
    }

    private void buildDefaults()
    {
    }
}
