/*
 * Prepares Lidgren messages for sending and restores them on receipt. EncodeMessage may
 * LZ4-compress the payload, then encrypt it with XTEA, then appends a control byte recording which
 * steps ran. DecodeMessage strips that byte from the end first and undoes the steps in reverse
 * order, so the receiver obeys the sender's flags rather than its own settings.
 */
using System;
using Lidgren.Network;
using LZ4;

namespace Gravity
{
    public class MessageCodec
    {
        [Flags]
        public enum ControlFlag : int
        {
            None,
            Compression = 1 << 0,
            Encryption = 1 << 1,
        }

        /// <summary>
        /// These are static, so they apply to every codec instance, and they only steer encoding.
        /// </summary>
        private static bool EnableCompression = true;
        private static bool EnableEncryption = true;
        private byte[] compressedBuffer;
        private byte[] decompressedBuffer;
        private NetEncryption encryption;
        private NetPeer netPeer;
        private ControlFlag decodedFlag;
        private ControlFlag encodedFlag;

        private const string PublicKey = "Gravity";
        private const int DataBufferSize = 4096;

        public ControlFlag DecodedFlag
        {
            get { return decodedFlag; }
        }
        public ControlFlag EncodedFlag
        {
            get { return encodedFlag; }
        }

        public MessageCodec(NetPeer netPeer)
        {
            this.netPeer = netPeer;
            // Each codec starts with this built-in key; both peers need the same key for Decrypt
            // to recover the payload.
            SetEncryptionKey(PublicKey);
        }

        public void SetEncryptionKey(string key)
        {
            encryption = new NetXtea(netPeer, key);
        }

        public void DecodeMessage(NetIncomingMessage im)
        {
            decodedFlag = ControlFlag.None;

            // The flag byte sits outside the encrypted data, so it is read and trimmed before
            // decryption can start.
            ReadControlFlag(im);
            DecryptMessage(im);
            DecompressMessage(im);
        }

        public void EncodeMessage(NetOutgoingMessage om)
        {
            encodedFlag = ControlFlag.None;

            CompressMessage(om);
            EncryptMessage(om);
            WriteControlFlag(om);
        }

        private void WriteControlFlag(NetBuffer buffer)
        {
            buffer.Write((byte)encodedFlag);
        }

        private void ReadControlFlag(NetBuffer buffer)
        {
            int dataLength = buffer.LengthBytes - 1;
            // Reads the 8 bits at bit offset dataLength*8, which is the last byte: a 101-byte
            // message gives offset 800.
            decodedFlag = (ControlFlag)NetBitWriter.ReadByte(buffer.Data, 8, dataLength * 8);
            buffer.LengthBytes = dataLength;
        }

        private void CompressMessage(NetBuffer netBuffer)
        {
            if (!EnableCompression)
                return;

            byte[] data = netBuffer.Data;
            int length = netBuffer.LengthBytes;
            // Sized to LZ4's worst case, and kept apart from the message data because that data is
            // overwritten below.
            EnsureBufferSize(ref compressedBuffer, LZ4Codec.MaximumOutputLength(length));
            int compressedLength = LZ4Codec.Encode(data, 0, length, compressedBuffer, 0, compressedBuffer.Length);

            // Check for threshold; the original length must fit its ushort
            if (compressedLength + 2 >= length || length > ushort.MaxValue)
                return;

            // Write compressed data
            netBuffer.LengthBytes = 0;
            // The layout is the original length as a ushort, then the LZ4 bytes: 1000 bytes
            // compressing to 500 become 502, but a 998-byte result gives 1000 >= 1000 and the
            // message stays uncompressed.
            netBuffer.Write((ushort)length);
            netBuffer.Write(compressedBuffer, 0, compressedLength);
            encodedFlag |= ControlFlag.Compression;
        }

        private void DecompressMessage(NetBuffer netBuffer)
        {
            if ((decodedFlag & ControlFlag.Compression) == 0)
                return;

            int originalLength = netBuffer.ReadUInt16();
            // Everything after the two-byte header counts as compressed payload.
            int length = netBuffer.LengthBytes - 2;
            byte[] data = netBuffer.Data;
            int position = netBuffer.PositionInBytes;
            EnsureBufferSize(ref decompressedBuffer, originalLength);
            int decompressedLength = LZ4Codec.Decode(data, position, length, decompressedBuffer, 0,
                                                        originalLength, true);
            if (decompressedLength != originalLength)
                throw new ArgumentException("Decompression failed");

            netBuffer.LengthBytes = 0;
            netBuffer.Write(decompressedBuffer, 0, originalLength);
            // Rewinds so the caller reads the restored payload from its first byte.
            netBuffer.Position = 0;
        }

        private void EncryptMessage(NetOutgoingMessage om)
        {
            if (!EnableEncryption)
                return;

            encryption.Encrypt(om);
            encodedFlag |= ControlFlag.Encryption;
        }

        private void DecryptMessage(NetIncomingMessage im)
        {
            if ((decodedFlag & ControlFlag.Encryption) == 0)
                return;

            encryption.Decrypt(im);
        }

        private void EnsureBufferSize(ref byte[] buffer, int size)
        {
            // The first allocation is at least DataBufferSize bytes; later calls only grow the
            // array to the exact size asked for and never shrink it.
            if (buffer == null)
                buffer = new byte[Math.Max(size, DataBufferSize)];
            else if (buffer.Length < size)
                Array.Resize(ref buffer, size);
        }
    }
}
