/*
 * Sends a Wake-on-LAN magic packet for a colon-separated MAC address as one UDP broadcast.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace Utilities
{
    public class WOL
    {
        private string _mac;

        public WOL(string mac)
        {
            this._mac = mac;
        }

        public bool SendMagicPaket()
        {
            byte[] macBytes = ConvertStringToByte(this._mac);

            UdpClient client = new UdpClient();
            client.Connect(IPAddress.Broadcast, 0);

            byte[] header = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            // 102 bytes: six 0xFF bytes, then the six MAC bytes repeated 16 times at offsets 6 to
            // 96.
            byte[] packet = new byte[102];

            header.CopyTo(packet, 0);

            for (int i = 1; i <= 16; i++)
                macBytes.CopyTo(packet, i * 6);

            client.Send(packet, packet.Length);
            client.Close();

            return true;
        }

        private byte[] ConvertStringToByte(string smac)
        {
            // Each of the first six colon-separated parts is parsed as hex, so "00:1A:2B:3C:4D:5E"
            // gives six bytes; fewer parts throw.
            string[] parts = smac.Split(':');
            byte[] result = new byte[6];

            for (int i = 0; i < result.Length; i++)
                result[i] = byte.Parse(parts[i], NumberStyles.HexNumber);

            return result;
        }
    }
}
