/*
 * Turns MIDI into values in `Parser.MidiData` from two sources. One is a MIDI file replayed in
 * step with the song position; the other is live input from a device. Each file track has a cursor
 * that only moves forward during ticks, and `Seek` rebuilds all cursors from the start. Live
 * messages are queued by the device callback and drained by `DoTick`, so every write to `MidiData`
 * happens on the thread that ticks.
 */
using System;
using System.Collections.Generic;
using NAudio.Midi;
using System.Diagnostics;

namespace Talnetec.Core
{
    public class MidiStuffInfoEventArgs : EventArgs
    {
        public MidiStuffInfoEventArgs(string info)
        {
            Info = info;
        }

        string info; public string Info { get => info; set => info = value; }
    }

    public class MidiStuff : IDisposable
    {
        public event EventHandler<MidiStuffInfoEventArgs> InfoString;

        static TraceSource _log = Logger.get("MidiStuff");

        public string OpenDeviceName { get => openDeviceName; set => openDeviceName = value; }

        MidiFile _midiFile;
        MidiIn _midiIN;

        /// <summary>
        /// Holds one index per file track: the next event not yet fired on that track.
        /// </summary>
        List<int> _cursor = new List<int>(); // where we at
        /// <summary>
        /// The file's tempo changes of all tracks, in time order, for converting positions to ticks.
        /// </summary>
        List<TempoEvent> _tempos = new List<TempoEvent>();
        /// <summary>
        /// Filled by the device callback and emptied in `tickLive`. Every access takes a lock on
        /// the queue.
        /// </summary>
        Queue<MidiEvent> _liveQueue = new Queue<MidiEvent>();
        string openDeviceName;

        public MidiStuff()
        {
            LastCode = string.Empty;
        }

        public void Open(string filename)
        {
            _midiFile = new MidiFile(filename);
            // Creates one cursor per track, each at 0. `Open` must run before ticking or seeking
            // can affect anything.
            _cursor.Clear();
            _tempos.Clear();
            MidiEventCollection events = _midiFile.Events;
            for (int i = 0; i < events.Tracks; i++)
            {
                _cursor.Add(0);
                foreach (MidiEvent e in events[i])
                {
                    if (e is TempoEvent)
                    {
                        _tempos.Add((TempoEvent)e);
                    }
                }
            }
            _tempos.Sort((a, b) => a.AbsoluteTime.CompareTo(b.AbsoluteTime));
        }

        private void raiseInfo(string info)
        {
            if (InfoString != null)
            {
                InfoString(this, new MidiStuffInfoEventArgs(info));
            }
        }

        public void DoTick()
        {
            tickFile();
            tickLive();
        }

        private void tickFile()
        {
            if(_midiFile == null)
            {
                return;
            }
            // might eat all attention...
            TimeSpan s = Core.Music.Pos;
            long ticks = msToTicks(s.TotalMilliseconds);
            MidiEventCollection events = _midiFile.Events;
            for (int track = 0; track < events.Tracks; track++)
            {
                IList<MidiEvent> trackList = events[track];
                // `AbsoluteTime` is compared with the position converted to ticks. Every
                // event before that point fires once, in track order, and then the cursor stops at
                // the first later event.
                while (_cursor[track] < trackList.Count 
                    && trackList[_cursor[track]].AbsoluteTime < ticks)
                {
                    MidiEvent evt = trackList[_cursor[track]];
                    fireEvent(evt);
                    ++_cursor[track];
                }
            }
        }
        private long msToTicks(double ms)
        {
            double ppq = _midiFile.DeltaTicksPerQuarterNote;
            long tick = 0;
            double elapsed = 0;
            double usPerQuarter = 500000;
            foreach (TempoEvent te in _tempos)
            {
                double segMs = (te.AbsoluteTime - tick) * usPerQuarter / 1000.0 / ppq;
                if (elapsed + segMs > ms)
                {
                    break;
                }
                elapsed += segMs;
                tick = te.AbsoluteTime;
                usPerQuarter = te.MicrosecondsPerQuarterNote;
            }
            return tick + (long)((ms - elapsed) * 1000.0 * ppq / usPerQuarter);
        }

        private void tickLive()
        {
            lock (_liveQueue)
            {
                // Clearing happens inside the same lock, so a message that arrives during the
                // drain waits for the next tick instead of being lost.
                foreach (var evt in _liveQueue)
                {
                    _log.TraceInformation("d q: {0}", evt);
                    fireEvent(evt);
                }
                _liveQueue.Clear();
            }
        }

        private void fireEvent(MidiEvent evt)
        {
            if (evt.CommandCode == MidiCommandCode.ControlChange)
            {
                ControlChangeEvent cc = (ControlChangeEvent)evt;
                // Overwrites the last controller value for that channel. Example: value 64 is
                // reported as "0.50" in the info text. NAudio counts channels 1-16, the table 0-15.
                Parser.MidiData[cc.Channel - 1][(int)cc.Controller] = cc.ControllerValue;
                LastCode = string.Format("cc({0}, {1})", cc.Channel - 1, (int)cc.Controller);
                raiseInfo(string.Format("{0} = {1:0.00}", LastCode, cc.ControllerValue / 127f));
            }
            if (evt.CommandCode == MidiCommandCode.NoteOn || evt.CommandCode == MidiCommandCode.NoteOff)
            {
                NoteEvent note = (NoteEvent)evt;
                // Note on and note off both store their velocity under the note number, so
                // whatever velocity the off event carries replaces the on value.
                Parser.MidiData[note.Channel - 1][note.NoteNumber] = note.Velocity;
                LastCode = string.Format("note({0}, {1})", note.Channel - 1, note.NoteNumber);
                raiseInfo(string.Format("{0} = {1:0.00}", LastCode, note.Velocity / 127f));
            }
            if (evt.CommandCode == MidiCommandCode.StartSequence)
            {
                _log.TraceInformation("Start {0}", evt.AbsoluteTime);
            }
        }

        public void Seek(TimeSpan seekTo)
        {
            if (_midiFile == null)
            {
                return;
            }
            MidiEventCollection events = _midiFile.Events;
            Array.ForEach(Parser.MidiData, values => values.Clear());
            for (int track = 0; track < events.Tracks; track++)
            {
                // Clears `MidiData`, resets every cursor and then replays all events before `seekTo`.
                // `MidiData` therefore ends up holding the latest value each controller and note had
                // at that time, whether the seek goes forward or back.
                _cursor[track] = 0;
            }
            long seekTicks = msToTicks(seekTo.TotalMilliseconds);

            for (int track = 0; track < events.Tracks; track++)
            {
                IList<MidiEvent> trackList = events[track];
                while (_cursor[track] < trackList.Count 
                    && trackList[_cursor[track]].AbsoluteTime < seekTicks)
                {
                    MidiEvent evt = trackList[_cursor[track]];
                    fireEvent(evt);
                    ++_cursor[track];
                }
            }
        }

        public IEnumerable<string> EnumDevices()
        {
            for (int d = 0; d < MidiIn.NumberOfDevices; d++)
            {
                MidiInCapabilities c = MidiIn.DeviceInfo(d);
                yield return c.ProductName;
            }
        }

        public void OpenMidiIN(string deviceName)
        {
            // The first device whose product name matches wins. If nothing matches, the current
            // device stays open and unchanged.
            for (int d = 0; d < MidiIn.NumberOfDevices; d++)
            {
                MidiInCapabilities c = MidiIn.DeviceInfo(d);
                if (c.ProductName == deviceName)
                {
                    // Closes the previously open device before opening the new one, so only one
                    // input is ever live.
                    if (_midiIN != null)
                    {
                        _midiIN.Stop();
                        _midiIN.Close();
                    }
                    OpenDeviceName = c.ProductName;
                    _midiIN = new MidiIn(d);
                    _midiIN.MessageReceived += new EventHandler<MidiInMessageEventArgs>(_midiIN_MessageReceived);
                    _midiIN.Start();
                    return;
                }
            }
        }

        void _midiIN_MessageReceived(object sender, MidiInMessageEventArgs e)
        {
            // Null events and the frequent clock and sensing messages are dropped before queueing.
            if (e.MidiEvent == null || e.MidiEvent.CommandCode == MidiCommandCode.AutoSensing || e.MidiEvent.CommandCode == MidiCommandCode.TimingClock)
            {
                 return; // we are not interested in this in runtime
            }
            // pridaj do fronty eventy, ktore budeme dispatchovat v dalsom ticku
            _log.TraceInformation("queue: {0}", e.MidiEvent.ToString());
            lock (_liveQueue)
            {
                _liveQueue.Enqueue(e.MidiEvent);
            }

        }

        public void CloseMidiIN()
        {
            if (_midiIN != null)
            {
                _midiIN.Stop();
                // A new delegate for the same method and target compares equal, so this removes
                // the handler that was added.
                _midiIN.MessageReceived -= new EventHandler<MidiInMessageEventArgs>(_midiIN_MessageReceived);
                _midiIN.Close();
                OpenDeviceName = string.Empty;
                _midiIN = null;
            }
        }

        public string LastCode { get => lastCode; set => lastCode = value; }

        string lastCode;

        #region IDisposable Members

        public void Dispose()
        {
            CloseMidiIN();
        }

        #endregion
    }
}
