/*
 * Event data carrying the two client counts, numClients and totalNumClients, from a server
 * clients-update message.
 */
using System;
namespace TrackMeAndroid
{
    public class ClientsChangedEventArgs : EventArgs
    {
        public int NumClients { get; }
        public int TotalNumClients { get; }

        public ClientsChangedEventArgs(int numClients, int totalNumClients)
        {
            NumClients = numClients;
            TotalNumClients = totalNumClients;
        }
    }
}
