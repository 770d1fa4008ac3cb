// Stand-in for XNA's NetworkGamer and LocalNetworkGamer: every gamer of a session is one of this
// machine's profiles, and data sent by one is queued for each of the others.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkGamer : Gamer
    {
        internal readonly NetworkSession session;

        internal NetworkGamer(NetworkSession session, string gamertag, bool isHost)
        {
            this.session = session;
            Gamertag = gamertag;
            IsHost = isHost;
        }

        public virtual bool IsLocal { get { return false; } }
        public bool IsHost { get; private set; }
        public bool IsReady { get; set; }
        public bool IsMutedByLocalUser { get { return false; } }
        public bool IsTalking { get { return false; } }
        public bool HasVoice { get { return false; } }
        public TimeSpan RoundtripTime { get { return TimeSpan.Zero; } }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        struct Packet
        {
            public byte[] Data;
            public NetworkGamer Sender;
        }

        readonly Queue<Packet> received = new Queue<Packet>();

        internal LocalNetworkGamer(NetworkSession session, SignedInGamer signedInGamer, bool isHost)
            : base(session, signedInGamer.Gamertag, isHost)
        {
            SignedInGamer = signedInGamer;
        }

        public override bool IsLocal { get { return true; } }
        public SignedInGamer SignedInGamer { get; private set; }

        public bool IsDataAvailable
        {
            get { return received.Count > 0; }
        }

        /// <summary>
        /// Sends what was written to every other gamer of the session, then empties the writer.
        /// Delivery here is always reliable and in order.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            byte[] bytes = data.TakeData();
            foreach (NetworkGamer gamer in session.AllGamers)
            {
                LocalNetworkGamer local = gamer as LocalNetworkGamer;
                if (local != null && local != this)
                    local.received.Enqueue(new Packet { Data = bytes, Sender = this });
            }
        }

        /// <summary>
        /// Puts the oldest packet into the reader, from its start; returns its length.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            if (received.Count == 0)
                throw new InvalidOperationException("No data is available.");
            Packet packet = received.Dequeue();
            data.Load(packet.Data);
            sender = packet.Sender;
            return packet.Data.Length;
        }
    }
}
