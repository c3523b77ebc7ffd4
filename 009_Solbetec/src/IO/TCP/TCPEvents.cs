/*
 * Handler for received line data, taking a sender and the event arguments.
 */
using System;

namespace Solbetec.IO.TCP
{
    public delegate void ReceivedLineDataEventHandler( object sender, ReceivedLineDataEventArgs e );
} //namespace
