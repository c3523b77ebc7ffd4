namespace IOTester
{
using System;
using System.Threading;

public partial class ImportData
{
  /// <summary>
  /// Plays an IOT1 log with time tags: each message is raised after the time between its tag and
  /// the one before, at the chosen speed. The loops, pause, jump and end of data work as in
  /// ProcessV0File.
  /// </summary>
  public void ProcessV1File()
  {
    // Opens the data at its first message and raises it.
    this.ResetFileStream();
    while (this.replay)
    {
      while (this.replay && !this.pause)
      {
        while (this.replay && !this.pause && !this.m_reader.EndOfStream)
        {
          if (this.m_quitThread.WaitOne(0, false))
          {
            if (this.OnCanInvoke != null)
            {
              this.OnCanInvoke();
            }

            this.m_quitThread.WaitOne();
          }
          else
          {
            try
            {
              IOMessage message = this.GetNextV1Message();
              this.previousMessage = this.currentMessage;
              this.currentMessage = message;
              Thread.Sleep(this.CalculateSleepTime());
              this.raise_OnMessageRead(message);
            }
            catch (ObjectDisposedException)
            {
            }
          }
        }

        if (!this.pause)
        {
          if (this.bLoop)
          {
            this.ResetFileStream();
          }
          else
          {
            if (this.OnStopReplay != null)
            {
              this.OnStopReplay();
            }
          }
        }
      }

      Thread.Sleep(700);
    }

    return;
  }

  /// <summary>
  /// Milliseconds to wait before the next message at the replay speed (percent): the gap between
  /// the time tags of the current and the previous message in a time-tagged log, else the cycle
  /// time. At 200 % a 1000 ms gap gives 500.
  /// </summary>
  public int CalculateSleepTime()
  {
    double gap = this.nCycle;
    if (this.previousMessage != null && this.currentMessage != null && this.previousMessage.time is DateTime && this.currentMessage.time is DateTime)
    {
      gap = ((DateTime)this.currentMessage.time - (DateTime)this.previousMessage.time).TotalMilliseconds;
    }

    return (int)Math.Max(0, gap * 100 / this.m_Speed);
  }
}
}
