using FenveVik.Data.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

/// <summary>
/// Holds the one pricing rule of the receipt settings and three free texts, mirrored to
/// settings.lst and kept in step with other tills through the settings channel the same way as
/// RecordCache. The rule is created here and never replaced, so GetSettings never returns null.
/// </summary>
internal sealed class ValueSettingsStore : IValueSettings
{
    private readonly PricingRule rule = new PricingRule();
    private string firstText = string.Empty;
    private string secondText = string.Empty;
    private string thirdText = string.Empty;
    private string directory;
    private string file;
    private SettingsBroadcaster session;
    private System.Threading.Timer timer;
    private int cycle;
    private volatile bool stopped;
    private SettingsHandler onChanged;

    public ValueSettingsStore()
    {
    }

    public PricingRule GetSettings()
    {
        return this.rule;
    }

    public string GetFirstText()
    {
        return this.firstText;
    }

    public void SetFirstText(string text)
    {
        this.firstText = text;
    }

    public string GetSecondText()
    {
        return this.secondText;
    }

    public void SetSecondText(string text)
    {
        this.secondText = text;
    }

    public string GetThirdText()
    {
        return this.thirdText;
    }

    public void SetThirdText(string text)
    {
        this.thirdText = text;
    }

    public void AddSettingsHandler(SettingsHandler onChanged)
    {
        this.onChanged += onChanged;
    }

    public void RemoveSettingsHandler(SettingsHandler onChanged)
    {
        this.onChanged -= onChanged;
    }

    /// <summary>
    /// Must run before use. The first one-shot tick fires one second after connecting.
    /// </summary>
    public void ConnectValue(string directory, SettingsBroadcaster session)
    {
        this.directory = directory;
        this.file = this.directory + "settings.lst";
        this.session = session;
        this.timer = new System.Threading.Timer(new TimerCallback(this.tick), null, 1000, Timeout.Infinite);
        this.cycle = 0;
        this.stopped = false;
    }

    /// <summary>
    /// Stops the timer and saves. The rule and texts stay in memory.
    /// </summary>
    public void CloseValue()
    {
        this.stopped = true;
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);
        this.save();
    }

    /// <summary>
    /// With reset false, fetches the file from a peer before loading it.
    /// </summary>
    public void LoadValue(bool reset)
    {
        if (!reset)
        {
            string request = string.Concat(new object[] { StringTable.qz(-445527359), this.session.GetSourceName(), StringTable.qz(-445527317), this.session.GetSessionId() });
            if (this.session.SendSettingsText(request, true))
            {
                FileReceiver.ReceiveFile(this.file, this.session.GetSessionId());
            }
        }
        this.load();
    }

    private void notify(PricingRule value, DBActions action)
    {
        value.DbAction = action;
        this.session.ApplySettings(value);
        value.DbAction = DBActions.none;
    }

    /// <summary>
    /// Broadcasts the rule as an update when it was edited locally since the last tick.
    /// </summary>
    private void sendEdits()
    {
        if (this.rule.Dirty)
        {
            this.rule.Dirty = false;
            lock (this.rule)
            {
                this.notify(this.rule, DBActions.update);
            }
        }
    }

    /// <summary>
    /// Copies every received rule into the held one, so references already handed out stay
    /// current, then calls the handlers.
    /// </summary>
    private void apply()
    {
        PricingRule received = this.session.GetSettings();
        while (received != null)
        {
            lock (this.rule)
            {
                received.DbAction = DBActions.none;
                this.rule.CopyFrom(received);
            }
            if (this.onChanged != null)
            {
                this.onChanged(received);
            }
            received = this.session.GetSettings();
        }
    }

    /// <summary>
    /// Handles file requests by saving and then sending the file.
    /// </summary>
    private void decodeMessages()
    {
        string message = this.session.GetSettingsText();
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
            }
            message = this.session.GetSettingsText();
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
    /// Line 1 is the rule, lines 2 to 4 the three texts. A missing line leaves its value as it is.
    /// If there is no file, the defaults are built.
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
                string line = reader.ReadLine();
                if (line != null)
                {
                    lock (this.rule)
                    {
                        this.rule.Deserialize(line);
                    }
                }
                line = reader.ReadLine();
                if (line != null)
                {
                    this.firstText = line;
                }
                line = reader.ReadLine();
                if (line != null)
                {
                    this.secondText = line;
                }
                line = reader.ReadLine();
                if (line != null)
                {
                    this.thirdText = line;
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
    /// Rewrites the file, one save at a time.
    /// </summary>
    private void save()
    {
        if (!Directory.Exists(this.directory))
        {
            Directory.CreateDirectory(this.directory);
        }
        lock (this.rule)
        {
            StreamWriter writer = File.CreateText(this.file);
            try
            {
                writer.WriteLine(this.rule.Serialize());
                writer.WriteLine(this.firstText);
                writer.WriteLine(this.secondText);
                writer.WriteLine(this.thirdText);
            }
            finally
            {
                writer.Close();
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// The name must not be null, because it is padded for printing. Defaults are not broadcast.
    /// </summary>
    private void buildDefaults()
    {
        this.rule.Name(string.Empty);
        this.rule.Dirty = false;
    }
}
