using System;
using System.IO;
using System.Net.Sockets;
using System.Net.Security;
using System.Diagnostics;
using U2.Data.Client.Common;

namespace U2.Data.Client.Unirpc
{
	/// <summary>
	/// UniRPCPMessage represents
	/// UniRPC query and response packets.
	/// </summary>
	internal sealed class UniRPCPMessage : UniRPC
	{
		/// <summary>
		/// The 24 header bytes, all big-endian: 0 marker, 1 version, 2-3 sequence, 4-7 payload
		/// length, 8-11 message type, 12 highest supported version, 13 compression mask, 14
		/// encryption mask, 16-19 return code, 20-21 argument count, 22-23 proc length.
		/// </summary>
		private byte[] m_HeaderBuffer;
		/// <summary>
		/// One 8-byte descriptor per argument: bytes 0-3 hold the length and bytes 4-7 the type
		/// code, both big-endian. Its 4096 bytes hold exactly 512 descriptors, matching
		/// m_UNIRPC_MAX_PACKET_ARGS.
		/// </summary>
		private byte[] m_DataInfoBuffer;
		/// <summary>
		/// Argument values in argument order, each starting where the previous one's padding ends.
		/// Only the first m_DataOffset bytes are meaningful; the rest is spare capacity.
		/// </summary>
		private byte[] m_DataBuffer;
		/// <summary>
		/// The payload as sent, all descriptors followed by all values, after the encryption step.
		/// </summary>
		private byte[] m_DataBufferEncrypted;
		private byte[] m_DataBufferCompressed;
		/// <summary>
		/// Number of used bytes in m_DataBuffer, which is also where the next argument is written.
		/// </summary>
		private int m_DataOffset;
		private int m_CurrentArgumentCount;
		private int m_CurrentCompressionThreshold;
		/// <summary>
		/// Set once the payload has been prepared, so GetLength and Send do not redo the step.
		/// ResetData clears it, and so does a successful Send.
		/// </summary>
		private bool m_IsCompressed;
		private bool m_IsEncrypted;
		private const byte m_UNIRPC_PATT_CHECK = 108;
		private const int m_UNIRPC_HEADER_SIZE = 24;
		private const int m_UNIRPC_DEFAULT_PACKET_TYPE = 0;
		private const int m_UNIRPC_MAX_PACKET_ARGS = 512;
		/// <summary>
		/// The data buffer grows in whole multiples of this size, and ResetData shrinks an enlarged
		/// buffer back to it.
		/// </summary>
		private const int m_UNIRPC_DEFAULT_DATA_SIZE = 8192;
		/// <summary>
		/// Written into the descriptor of a single integer or double. It is a count, not a byte
		/// size.
		/// </summary>
		private const int m_UNIRPC_INT_LENGTH = 1;
		private const int m_UNIRPC_DOUBLE_LENGTH = 1;
		private const byte m_UNIRPC_UNCOMPRESSED = 0;
		private const byte m_UNIRPC_COMPRESSED = 1;

		/// <summary>
		/// Constructor - Initialize a new UniRPCPMessage
		/// </summary>
		internal UniRPCPMessage()
		{
			m_HeaderBuffer = new byte[m_UNIRPC_HEADER_SIZE];
			m_DataInfoBuffer = new byte[m_UNIRPC_DEFAULT_DATA_SIZE/2];
			m_DataBuffer = new byte[m_UNIRPC_DEFAULT_DATA_SIZE];
			ResetHeader();
			ResetData();
			// A threshold of 0 leaves compression off. Zero is the one value the setters accept
			// without support from the connection.
			m_CurrentCompressionThreshold = 0;
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~UniRPCPMessage()
		{}

		/// <summary>
		/// Reset the header section of the packet to default values
		/// </summary>
		private void ResetHeader()
		{
			// Clears every field, including the return code and argument count, before the
			// defaults below are set.
			for(int i = 0; i < m_HeaderBuffer.Length; i++)
				m_HeaderBuffer[i] = 0;
			// Fixed marker byte that starts every header.
			m_HeaderBuffer[0] = m_UNIRPC_PATT_CHECK;
			// Version 1 stays until SetVersionCurrent replaces it, and byte 12 advertises 2 as the
			// highest supported version.
			m_HeaderBuffer[1] = ((1 >> 0) & 0xff);
			m_HeaderBuffer[8] = ((m_UNIRPC_DEFAULT_PACKET_TYPE >> 24) & 0xff);
			m_HeaderBuffer[9] = ((m_UNIRPC_DEFAULT_PACKET_TYPE >> 16) & 0xff);
			m_HeaderBuffer[10] = ((m_UNIRPC_DEFAULT_PACKET_TYPE >>  8) & 0xff);
			m_HeaderBuffer[11] = ((m_UNIRPC_DEFAULT_PACKET_TYPE >>  0) & 0xff);
			m_HeaderBuffer[12] = ((2 >> 0) & 0xff);
			m_HeaderBuffer[13] = m_UNIRPC_UNCOMPRESSED;
			m_HeaderBuffer[14] = 0;
		}

		/// <summary>
		/// Reset the data section of the packet to default values
		/// </summary>
		private void ResetData()
		{
			// Starting at argument 0 discards all earlier arguments. Every Write method calls this
			// when anIndex is 0.
			m_DataOffset = 0;
			m_CurrentArgumentCount = 0;
			m_IsCompressed = false;
			m_IsEncrypted = false;
			// Drops a buffer enlarged by an earlier large packet so its memory is not kept. A
			// default-size buffer is reused as it is.
			if(m_DataBuffer.Length>m_UNIRPC_DEFAULT_DATA_SIZE)
				m_DataBuffer = new byte[m_UNIRPC_DEFAULT_DATA_SIZE];
		}

		/// <summary>
		/// Gets the number of arguments contained in the packet
		/// </summary>
		public int ArgumentCount
		{
			get{return m_CurrentArgumentCount;}
		}

		/// <summary>
		/// Set or Gets the compression threshold(i.e. the minimum length of serialized 
		/// argument data required for compression to take place) used by the packet.
		/// </summary>
		public int CompressionThreshold
		{
			get{return m_CurrentCompressionThreshold;}
			set{
				// Zero is always accepted. Any other value needs IsCompressionSupported, otherwise
				// error 81026 is raised.
				if(IsCompressionSupported() || value == 0)
					m_CurrentCompressionThreshold = value;
				else
				{
                    UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81026));
                    e.Data[U2_All_Resource.ERROR_CODE] = 81026;
                    throw e;
				}
			}
		}

		/// <summary>
		/// Get the total length of the packet in a format suitable
		/// for transmission over a data stream.  Also takes care
		/// of compressing/encrypting the packet.
		/// </summary>
		/// <param name="anEncryptionType">The encryption mask to be used</param>
		public int GetLength(byte anEncryptionType)
		{
			// Encrypt must run before Compress, which reads m_DataBufferEncrypted. Once these
			// flags are set Send skips both steps, so the packet goes out with the mask given
			// here. Two integer arguments give 24 + 2*8 + 8 = 48.
			if(!m_IsEncrypted){
				Encrypt(anEncryptionType);
				m_IsEncrypted = true;
			}

			if(!m_IsCompressed){
				Compress();
				m_IsCompressed = true;
			}
			return m_UNIRPC_HEADER_SIZE+m_DataBufferCompressed.Length;
		}

		/// <summary>
		/// Encrypt the packet using the specified encryption mode.  This
		/// operation is always done before compression.
		/// </summary>
		/// <param name="anEncryptionType">The encryption mask to be used</param>
		private void Encrypt(byte anEncryptionType)
		{
			// The payload is every descriptor followed by every value; 3 arguments with 20 data
			// bytes make 3*8 + 20 = 44 bytes.
			m_DataBufferEncrypted = new byte[m_CurrentArgumentCount*8+m_DataOffset];
			// Mask 1 XORs every payload byte with the low byte of CurrentVersion, and Decrypt
			// applies the same XOR, so both sides must agree on the version. Any other mask copies
			// the bytes unchanged.
			if(anEncryptionType == 1){
				int i = 0;
				for(i = 0; i < m_CurrentArgumentCount*8; i++)
					m_DataBufferEncrypted[i] = (byte) ((m_DataInfoBuffer[i]) ^ ((byte)CurrentVersion));
				for(int j = 0; j < m_DataOffset; j++, i++)
					m_DataBufferEncrypted[i] = (byte) ((m_DataBuffer[j]) ^ ((byte)CurrentVersion));
			} else {
				Array.Copy(m_DataInfoBuffer, 0, m_DataBufferEncrypted, 0, m_CurrentArgumentCount*8);
				Array.Copy(m_DataBuffer, 0, m_DataBufferEncrypted, m_CurrentArgumentCount*8, m_DataOffset);
			}
			// The mask and argument count are written into the header here, so the header matches
			// the payload only after this step.
			WriteEncryptionMask(anEncryptionType);
			WriteArgumentCount(m_CurrentArgumentCount);
		}

		/// <summary>
		/// Compress the present packet.  This is an optional step which takes
		/// the data in an encrypted packet and compresses it so that the overall
		/// packet length is reduced.
		/// </summary>
		private void Compress()
		{
			// The threshold counts descriptors plus data but not the 24-byte header. With a
			// threshold of 100, 3 arguments and 80 data bytes (104 in all) qualify. A threshold of
			// 0 never qualifies.
			if(m_CurrentCompressionThreshold > 0 &&
			   (m_CurrentArgumentCount*8+m_DataOffset) >= m_CurrentCompressionThreshold)
			{
				m_DataBufferCompressed = m_DataBufferEncrypted;
				// The length is written here rather than in Encrypt, so it reflects the final
				// payload size.
				WriteHeaderLength(m_DataBufferCompressed.Length);
				WriteCompressionMask(m_UNIRPC_COMPRESSED);
			} else {
				m_DataBufferCompressed = m_DataBufferEncrypted;
				WriteHeaderLength(m_DataBufferCompressed.Length);
				WriteCompressionMask(m_UNIRPC_UNCOMPRESSED);
			}
		}

		/// <summary>
		/// Write the compression value in the packet header.  This
		/// value indicates whether the data buffer of the packet has
		/// been compressed
		/// </summary>
		/// <param name="aMask">
		/// The mask to be used to compress this packet
		/// </param>
		private void WriteCompressionMask(byte aMask)
		{
			m_HeaderBuffer[13] = aMask;
		}

		/// <summary>
		/// Write the encryption mask in the packet header.  This
		/// value indicates whether the data buffer of the packet is
		/// encrypted.
		/// </summary>
		/// <param name="aMask">
		/// The mask to be used to encrypt this packet
		/// </param>
		private void WriteEncryptionMask(byte aMask)
		{
			m_HeaderBuffer[14] = aMask;
		}

		/// <summary>
		/// Write the length of the packet contents in the packet header
		/// </summary>
		/// <param name="aLength">
		/// The length of the contents
		/// </param>
		private void WriteHeaderLength(int aLength)
		{
			// Big-endian, so 300 is written as 00 00 01 2C.
			m_HeaderBuffer[4] = (byte) ((aLength >>  24) & 0xff);
			m_HeaderBuffer[5] = (byte) ((aLength >>  16) & 0xff);
			m_HeaderBuffer[6] = (byte) ((aLength >>   8) & 0xff);
			m_HeaderBuffer[7] = (byte) ((aLength >>   0) & 0xff);
		}

		/// <summary>
		/// Write the number of packet arguments contained in this packet
		/// </summary>
		/// <param name="aArgumentCount">
		/// The number of arguments
		/// </param>
		private void WriteArgumentCount(int aArgumentCount)
		{
			// Only the low 16 bits are written.
			m_HeaderBuffer[20] = (byte) ((aArgumentCount >>  8) & 0xff);
			m_HeaderBuffer[21] = (byte) ((aArgumentCount >>  0) & 0xff);
		}
		
		/// <summary>
		/// Gets the size of the message data buffer.
		/// </summary>
		public int Size
		{
			// Includes the header. One 5-byte string gives 24 + 8 + 8 = 40, because its 5 bytes
			// are padded to 8.
			get{return m_UNIRPC_HEADER_SIZE+m_CurrentArgumentCount*8+m_DataOffset;}
		}

		/// <summary>
		/// Read an Unisystems character array from a packet
		/// </summary>
		/// <param name="anIndex">
		/// Argument index
		/// </param>
		/// <returns>
		/// The character array that was read from the packet
		/// </returns>
		public char[] ReadCharArray(int anIndex)
		{
			// The index must be below ArgumentCount; otherwise error 81004 is raised.
			if(anIndex >= m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			// DataItemOffset walks every earlier descriptor, so reading all arguments one by one
			// costs time quadratic in their count.
			int aOffset = DataItemOffset(anIndex);
			int aLength = ((m_DataInfoBuffer[anIndex*8+0] & 0xff) <<24) +
						  ((m_DataInfoBuffer[anIndex*8+1] & 0xff) <<16) +
						  ((m_DataInfoBuffer[anIndex*8+2] & 0xff) <<8) +
						  (m_DataInfoBuffer[anIndex*8+3] & 0xff);
			int aType   = ((m_DataInfoBuffer[anIndex*8+4] & 0xff) <<24) +
						  ((m_DataInfoBuffer[anIndex*8+5] & 0xff) <<16) +
						  ((m_DataInfoBuffer[anIndex*8+6] & 0xff) <<8) +
						  (m_DataInfoBuffer[anIndex*8+7] & 0xff);
			char[] charArray;
			// Only type 2 is accepted. The length field excludes the trailing NUL, so the NUL is
			// not returned. The whole data buffer is converted before aLength characters are taken
			// from aOffset.
			if(aType == 2)
                charArray = new string(UniSupportClass.ToCharArray(m_DataBuffer), aOffset, aLength).ToCharArray();
			else
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			return charArray;
		}

		/// <summary>
		/// Get the offset in the packet of the specified argument value.
		/// </summary>
		/// <param name="anIndex">
		/// The argument index of the data that we are looking for.
		/// </param>
		/// <returns>
		/// The offset (in bytes) into the data section of the packet where
		/// the arugment value is stored
		/// </returns>
		private int DataItemOffset(int anIndex)
		{
			// Sizes here must match what the Write methods lay out. If one differs, every later
			// argument is read from the wrong offset.
			int aLength, aType, aLengthOffset;
			int anOffset = 0;
			for(int i = 0; i < anIndex; i++)
			{
				aType = ((m_DataInfoBuffer[i*8+4] & 0xff) <<24) +
						((m_DataInfoBuffer[i*8+5] & 0xff) <<16) +
						((m_DataInfoBuffer[i*8+6] & 0xff) <<8) +
						(m_DataInfoBuffer[i*8+7] & 0xff);
				// Types 0 and 1 have fixed sizes and ignore the length field, which the writers
				// set to 1.
				if(aType == 0)
					anOffset += 4;
				else if(aType == 1)
					anOffset += 8;
				else if((aType == 2) || (aType == 6))
				{
					aLength = ((m_DataInfoBuffer[i*8+0] & 0xff) <<24) +
							  ((m_DataInfoBuffer[i*8+1] & 0xff) <<16) +
							  ((m_DataInfoBuffer[i*8+2] & 0xff) <<8) +
							  (m_DataInfoBuffer[i*8+3] & 0xff);
					// Types 2 and 6 carry a NUL after the counted bytes, so 5 bytes take 6 and are
					// padded to 8.
					aLengthOffset = aLength+1;
					anOffset += aLengthOffset;
					// ((n+3)&~3)-n is the padding up to the next multiple of 4: n=6 gives 2, and
					// n=8 gives 0.
					anOffset += ((aLengthOffset+3)&~3)-aLengthOffset;
				}
				else if(aType == 4)
				{
					aLength = ((m_DataInfoBuffer[i*8+0] & 0xff) <<24) +
						((m_DataInfoBuffer[i*8+1] & 0xff) <<16) +
						((m_DataInfoBuffer[i*8+2] & 0xff) <<8) +
						(m_DataInfoBuffer[i*8+3] & 0xff);
					// For arrays the length field is an element count. 3 integers take 12 bytes
					// and need no padding.
					anOffset += 4*aLength;
				}
				else if(aType == 5)
				{
					aLength = ((m_DataInfoBuffer[i*8+0] & 0xff) <<24) +
						((m_DataInfoBuffer[i*8+1] & 0xff) <<16) +
						((m_DataInfoBuffer[i*8+2] & 0xff) <<8) +
						(m_DataInfoBuffer[i*8+3] & 0xff);
					// 8 bytes per element, so 3 doubles take 24.
					anOffset += 8*aLength;
				}
				else if(aType == 3)
				{
					aLength = ((m_DataInfoBuffer[i*8+0] & 0xff) <<24) +
						((m_DataInfoBuffer[i*8+1] & 0xff) <<16) +
						((m_DataInfoBuffer[i*8+2] & 0xff) <<8) +
						(m_DataInfoBuffer[i*8+3] & 0xff);
					// Type 3 has no NUL, so 5 bytes are padded to 8.
					anOffset += aLength;	
					anOffset += ((aLength+3)&~3)-aLength;
				}
				else
				{
					aLength = ((m_DataInfoBuffer[i*8+0] & 0xff) <<24) +
							  ((m_DataInfoBuffer[i*8+1] & 0xff) <<16) +
							  ((m_DataInfoBuffer[i*8+2] & 0xff) <<8) +
							  (m_DataInfoBuffer[i*8+3] & 0xff);
					// Unrecognised types are sized the same way as type 3.
					anOffset += aLength;
					anOffset += ((aLength+3)&~3)-aLength;
				}
			} // End loop
			return anOffset;
		}

		/// <summary>
		/// Read the compression mask from a packet
		/// </summary>
		/// <returns>The compression mask</returns>
		public byte ReadCompressionMask()
		{
			return m_HeaderBuffer[13];
		}

		/// <summary>
		/// Read a double from a packet
		/// </summary>
		/// <param name="anIndex">
		/// Argument index
		/// </param>
		/// <returns>
		/// The value that was read from the packet
		/// </returns>
		public double ReadDouble(int anIndex)
		{
			if(anIndex >= m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			int aOffset = DataItemOffset(anIndex);
			int aType   = ((m_DataInfoBuffer[anIndex*8+4] & 0xff) <<24) +
						  ((m_DataInfoBuffer[anIndex*8+5] & 0xff) <<16) +
						  ((m_DataInfoBuffer[anIndex*8+6] & 0xff) <<8) +
						  (m_DataInfoBuffer[anIndex*8+7] & 0xff);
			if(aType != 1)
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			byte[] b = new byte[8];
			Array.Copy(m_DataBuffer, aOffset, b, 0, 8);
			// The writer stores the most significant byte first. Reversing and then calling
			// BitConverter gives the right value on a little-endian host, where BitConverter reads
			// the least significant byte first.
			Array.Reverse(b, 0, 8);	// .Net calls it BigEndian but Uni's endianessis the reverse.
			return BitConverter.ToDouble(b, 0);
		}

		/// <summary>
		/// Read a double array from a packet
		/// </summary>
		/// <param name="anIndex">
		/// Argument index
		/// </param>
		/// <returns>
		/// The value that was read from the packet
		/// </returns>
		public double[] ReadDoubleArray(int anIndex)
		{
			if(anIndex >= m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			int aOffset = DataItemOffset(anIndex);
			int aNumElements = ((m_DataInfoBuffer[anIndex*8+0] & 0xff) <<24) +
							   ((m_DataInfoBuffer[anIndex*8+1] & 0xff) <<16) +
							   ((m_DataInfoBuffer[anIndex*8+2] & 0xff) <<8) +
							   (m_DataInfoBuffer[anIndex*8+3] & 0xff);
			int aType   	   = ((m_DataInfoBuffer[anIndex*8+4] & 0xff) <<24) +
								 ((m_DataInfoBuffer[anIndex*8+5] & 0xff) <<16) +
								 ((m_DataInfoBuffer[anIndex*8+6] & 0xff) <<8) +
								 (m_DataInfoBuffer[anIndex*8+7] & 0xff);
			double[] doubleArray = new double[aNumElements];
			// Type 5 only. Each element is 8 bytes, laid out as in ReadDouble.
			if(aType == 5)
			{
        		for(int i = 0; i < aNumElements; i++){
					byte[] b = new byte[8];
					Array.Copy(m_DataBuffer, aOffset, b, 0, 8);
					aOffset += 8;
					Array.Reverse(b, 0, 8);	// .Net calls it BigEndian but Uni's endianessis the reverse.
					doubleArray[i] = BitConverter.ToDouble(b, 0);
				}
			}
			else
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			return doubleArray;
		}

		/// <summary>
		/// Read the encryption mask from a packet
		/// </summary>
		/// <returns>The encryption mask</returns>
		public byte ReadEncryptionMask()
		{
			return m_HeaderBuffer[14];
		}

		/// <summary>
		/// Read the packet protocol version number from a packet
		/// </summary>
		/// <returns>The packet protocol verion number.</returns>
		public int ReadHeaderVersion()
		{
			return m_HeaderBuffer[1]&0xff;
		}
		
		/// <summary>
		/// Read the packet highest supported protocol version number from a packet
		/// </summary>
		/// <returns>
		/// The version number
		/// </returns>
		public int ReadHeaderVersionHighest()
		{
			return m_HeaderBuffer[12]&0xff;
		}

		/// <summary>
		/// Read a integer from a packet
		/// </summary>
		/// <param name="anIndex">
		/// The argument index
		/// </param>
		/// <returns> The integer read from the packet</returns>
		public int ReadInteger(int anIndex)
		{
			if(anIndex >= m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			int aOffset = DataItemOffset(anIndex);
			int aValue;
			// Type code 0 is a single 4-byte big-endian integer.
			if((((m_DataInfoBuffer[anIndex*8+4] & 0xff) <<24) +
				((m_DataInfoBuffer[anIndex*8+5] & 0xff) <<16) +
				((m_DataInfoBuffer[anIndex*8+6] & 0xff) <<8) +
				(m_DataInfoBuffer[anIndex*8+7] & 0xff)) == 0)
			{
				aValue = ((m_DataBuffer[aOffset++] & 0xff) <<24) +
						 ((m_DataBuffer[aOffset++] & 0xff) <<16) +
						 ((m_DataBuffer[aOffset++] & 0xff) <<8) +
						 (m_DataBuffer[aOffset++] & 0xff);
			}
			else
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			return aValue;
		}

		/// <summary>
		/// Read a integer array from a packet
		/// </summary>
		/// <param name="anIndex">
		/// The argument index
		/// </param>
		/// <returns> The integer array read from the packet</returns>
		public int[] ReadIntegerArray(int anIndex)
		{
			if(anIndex >= m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}

			int aOffset = DataItemOffset(anIndex);
			int aNumElements = ((m_DataInfoBuffer[anIndex*8] & 0xff) <<24) +
							   ((m_DataInfoBuffer[anIndex*8+1] & 0xff) <<16) +
							   ((m_DataInfoBuffer[anIndex*8+2] & 0xff) <<8) +
							   (m_DataInfoBuffer[anIndex*8+3] & 0xff);
			int aType   	   = ((m_DataInfoBuffer[anIndex*8+4] & 0xff) <<24) +
								 ((m_DataInfoBuffer[anIndex*8+5] & 0xff) <<16) +
								 ((m_DataInfoBuffer[anIndex*8+6] & 0xff) <<8) +
								 (m_DataInfoBuffer[anIndex*8+7] & 0xff);
			int[] integerArray = new int[aNumElements];
			// Type 4 only. The element count comes from the length field, at 4 bytes each.
			if(aType == 4)
			{
        		for(int i = 0; i < aNumElements; i++)
					integerArray[i] = ((m_DataBuffer[aOffset++] & 0xff) <<24) +
									  ((m_DataBuffer[aOffset++] & 0xff) <<16) +
									  ((m_DataBuffer[aOffset++] & 0xff) <<8) +
									  (m_DataBuffer[aOffset++] & 0xff);
			} else {
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			return integerArray;
		}

		/// <summary>
		/// Read the type of this packet
		/// </summary>
		/// <returns>The type</returns>
		public int ReadMessageType() 
		{
			return ((m_HeaderBuffer[8] & 0xff) <<24) +
				((m_HeaderBuffer[9] & 0xff) <<16) +
				((m_HeaderBuffer[10] & 0xff) <<8) +
				(m_HeaderBuffer[11]&0xff);
		}

		/// <summary>
		/// Read the return code from the packet.  This method is
		/// typically called when it is assumed that the packet represents
		/// a response to a query.
		/// </summary>
		/// <returns>The return code</returns>
		public int ReadReturnCode() 
		{
			return ((m_HeaderBuffer[16] & 0xff) <<24) +
				((m_HeaderBuffer[17] & 0xff) <<16) +
				((m_HeaderBuffer[18] & 0xff) <<8) +
				(m_HeaderBuffer[19] & 0xff);
		}

		/// <summary>
		/// Read a byte array (Unisystems binary data type) from a packet
		/// </summary>
		/// <param name="anIndex">
		/// Argument Index
		/// </param>
		/// <returns>
		/// The value that was read from the packet
		/// </returns>
		public byte[] ReadByteArray(int anIndex)
		{
			if(anIndex >= m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			int aOffset = DataItemOffset(anIndex);
			int aLength = ((m_DataInfoBuffer[anIndex*8+0] & 0xff) <<24) +
						  ((m_DataInfoBuffer[anIndex*8+1] & 0xff) <<16) +
						  ((m_DataInfoBuffer[anIndex*8+2] & 0xff) <<8) +
						  (m_DataInfoBuffer[anIndex*8+3] & 0xff);
			int aType   = ((m_DataInfoBuffer[anIndex*8+4] & 0xff) <<24) +
						  ((m_DataInfoBuffer[anIndex*8+5] & 0xff) <<16) +
						  ((m_DataInfoBuffer[anIndex*8+6] & 0xff) <<8) +
						  (m_DataInfoBuffer[anIndex*8+7] & 0xff);
			// Type 2 is accepted too. Its NUL is left out because the length field does not count
			// it.
			if(aType == 3 || aType == 2)
			{
				byte[] byArray = new byte[aLength];
				Array.Copy(m_DataBuffer, aOffset, byArray, 0, aLength);
				return byArray;
			} else {
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
		}

		/// <summary>
		/// Returns the raw type code, so a caller can pick the matching Read method; those raise
		/// 81004 on a type mismatch.
		/// </summary>
		public int ReadType(int anIndex)
		{
			if(anIndex >= m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81004));
                e.Data[U2_All_Resource.ERROR_CODE] = 81004;
                throw e;
			}
			return ((m_DataInfoBuffer[anIndex*8+4] & 0xff) <<24) +
				((m_DataInfoBuffer[anIndex*8+5] & 0xff) <<16) +
				((m_DataInfoBuffer[anIndex*8+6] & 0xff) <<8) +
				(m_DataInfoBuffer[anIndex*8+7] & 0xff);
		}

		/// <summary>
		/// Receive a packet on a socket/stream connection.  This method will
		/// read the packet header fields from the stream, read the packet data
		/// as specified in the packet header fields, decrypt the packet and
		/// then uncompress it so that the data can be accessed via the facility
		/// methods.
		/// </summary>
		/// <param name="aDataIn">
		/// Stream that provides a connection to a remote process
		/// </param>
		public void Receive(BinaryReader aDataIn)
		{
			if(aDataIn == null)
			{
                UniRPCPacketException e = new UniRPCPacketException("The DataInputStream is dead." + UniRPCErrorMessage.GetErrorMessage(81002));
                e.Data[U2_All_Resource.ERROR_CODE] = 81002;
                throw e;
			}
			try{
				// The header is read first because it gives the payload length and the argument
				// count.
				m_HeaderBuffer = aDataIn.ReadBytes(m_HeaderBuffer.Length);
				int aLength = ReadHeaderLength();
				m_CurrentArgumentCount = ReadArgumentCount();
				m_DataBufferCompressed = new byte[aLength];
				m_DataBufferCompressed = aDataIn.ReadBytes(aLength);
				// The steps run in reverse of sending: compression is undone first, then
				// encryption.
				Decompress();
				Decrypt();
			}
			catch (IOException e){
                // Only IOException is wrapped here; other exceptions pass through unchanged.
                UniRPCPacketException pe = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81009), e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
		}

		/// <summary>
		/// Receive a packet on a socket/stream connection.  This method will
		/// read the packet header fields from the stream, read the packet data
		/// as specified in the packet header fields, decrypt the packet and
		/// then uncompress it so that the data can be accessed via the facility
		/// methods.
		/// </summary>
		/// <param name="pInNetworkStream">
		/// Stream that provides a connection to a remote process
		/// </param>
		public void Receive(SslStream pInNetworkStream)
		{
			try{
				// ReadFully is needed because a single Read may return fewer bytes than asked for.
				ReadFully(pInNetworkStream, m_HeaderBuffer, m_HeaderBuffer.Length);
				int aLength = ReadHeaderLength();
				m_CurrentArgumentCount = ReadArgumentCount();
                m_DataBufferCompressed = null;
                m_DataBufferCompressed = new byte[aLength];
                int b, n = 0;
				do
				{
                    // The loop ends when the buffer is full or when Read returns 0 at end of
                    // stream. A short result becomes an IOException below and then error 81009.
                    b = pInNetworkStream.Read(m_DataBufferCompressed, n, m_DataBufferCompressed.Length - n);
					n = n + b;
				}
				while(b != 0 && n < aLength);
				if(n < aLength)
					throw new IOException("Connection closed before the full packet was received.");
				Decompress();
				Decrypt();
			}
			catch (ArgumentNullException e){
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
			catch (ArgumentOutOfRangeException e){
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
			catch (IOException e){
				// An inner SocketException adds its error code and message to the 81009 text.
				Exception ioe = e.InnerException; // Get the real exception which caused the I/O exception to occur
				String socketMessage = string.Empty;
				// The exact type comparison matches SocketException only, not classes derived from
				// it.
				if(ioe != null && ioe.GetType() == typeof(SocketException)){
					SocketException se = (SocketException) ioe;
					socketMessage = "WIN32 API Error:" + se.ErrorCode.ToString() + string.Empty + se.Message + UniRPCErrorMessage.GetErrorMessage(81009);
				} else {
					socketMessage = UniRPCErrorMessage.GetErrorMessage(81009);
				}
				// Reports the size of whatever packet buffer exists when the failure happens, or
				// -1 if there is none.
				int dataLength = -1;
				if(m_DataBufferCompressed != null)
					dataLength = m_DataBufferCompressed.Length;
				String dataMessage = Environment.NewLine + "Error in Socket Receive and dataLength:"+dataLength+Environment.NewLine;
				socketMessage = socketMessage + dataMessage;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), socketMessage);
                UniRPCPacketException pe = new UniRPCPacketException(socketMessage, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
            catch (ObjectDisposedException e)
            {
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
            }
		}

		/// <summary>
		/// Receive a packet on a socket/stream connection.  This method will
		/// read the packet header fields from the stream, read the packet data
		/// as specified in the packet header fields, decrypt the packet and
		/// then uncompress it so that the data can be accessed via the facility
		/// methods.
		/// </summary>
		/// <param name="pInNetworkStream">
		/// Stream that provides a connection to a remote process
		/// </param>
		public void Receive(NetworkStream pInNetworkStream)
		{
			try{
				ReadFully(pInNetworkStream, m_HeaderBuffer, m_HeaderBuffer.Length);
				int aLength = ReadHeaderLength();
				m_CurrentArgumentCount = ReadArgumentCount();
                m_DataBufferCompressed = null;
                m_DataBufferCompressed = new byte[aLength];
                int n = 0;
                int b = 0;
                do
                {
                    b = pInNetworkStream.Read(m_DataBufferCompressed, n, m_DataBufferCompressed.Length - n);
                    n = n + b;
                }
                while (b != 0 && ((pInNetworkStream.DataAvailable) || (n < aLength)));
                if (n < aLength)
                    throw new IOException("Connection closed before the full packet was received.");

                Decompress();
                Decrypt();
            }
            catch (ArgumentNullException ane)
            {
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + ane.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, ane);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
            }
            catch (ArgumentOutOfRangeException e)
            {
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
            }
            catch (IOException e)
            {
                Exception ioe = e.InnerException; // Get the real exception which caused the I/O exception to occur
                String socketMessage = string.Empty;
                if (ioe != null && ioe.GetType() == typeof(SocketException))
                {
                    SocketException se = (SocketException)ioe;
                    socketMessage = "WIN32 API Error:" + se.ErrorCode.ToString() + string.Empty + se.Message + UniRPCErrorMessage.GetErrorMessage(81009);
                }
                else
                {
                    socketMessage = UniRPCErrorMessage.GetErrorMessage(81009);
                }
                int dataLength = -1;
                if (m_DataBufferCompressed != null)
                    dataLength = m_DataBufferCompressed.Length;
                String dataMessage = Environment.NewLine + "Error in Socket Receive and dataLength:" + dataLength + Environment.NewLine;
                socketMessage = socketMessage + dataMessage;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), socketMessage);
                UniRPCPacketException pe = new UniRPCPacketException(socketMessage, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
            }
            catch (ObjectDisposedException e)
            {
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
            }
		}

		/// <summary>
		/// Read the length of the incoming packet data after compression has been applied
		/// </summary>
		/// <returns>The incoming data length</returns>
		private int ReadHeaderLength()
		{
			// Counts descriptors plus data as sent; the 24-byte header is not included.
			return ((m_HeaderBuffer[4] & 0xff) <<24) +
				((m_HeaderBuffer[5] & 0xff) <<16) +
				((m_HeaderBuffer[6] & 0xff) <<8) +
				(m_HeaderBuffer[7] & 0xff);
		}

		/// <summary>
		/// Read the argument count
		/// </summary>
		/// <returns>The argument count</returns>
		private int ReadArgumentCount() 
		{
			// The field is only 16 bits wide, so at most 65535 arguments can be announced.
			return ((m_HeaderBuffer[20] & 0xff) <<8) +
				(m_HeaderBuffer[21] & 0xff);
		}

		/// <summary>
		/// Read exactly aCount bytes from the stream into aBuffer
		/// </summary>
		private static void ReadFully(Stream aStream, byte[] aBuffer, int aCount)
		{
			int n = 0;
			// If the stream closes part way through, an IOException is raised rather than leaving
			// the buffer half filled.
			while(n < aCount)
			{
				int b = aStream.Read(aBuffer, n, aCount - n);
				if(b == 0)
					throw new IOException("Connection closed before the full packet was received.");
				n += b;
			}
		}

		/// <summary>
		/// Uncompress the compressed buffer
		/// </summary>
		private void Decompress()
		{
			if(m_HeaderBuffer[13] == m_UNIRPC_COMPRESSED)
			{
				m_DataBufferEncrypted = m_DataBufferCompressed;
			}
			else
			{
				m_DataBufferEncrypted = m_DataBufferCompressed;
			}
		}

		/// <summary>
		/// Decrypt message
		/// </summary>
		private void Decrypt()
		{
			byte enc = ReadEncryptionMask();
			// The data length is the payload minus the descriptors; 44 bytes with 3 arguments
			// leave 20.
			long aLengthInt = (m_DataBufferEncrypted.Length)-m_CurrentArgumentCount*8;
			int aLength = (int) aLengthInt;
			// Must come before the copies below, which write m_DataOffset bytes into m_DataBuffer.
			ResizeDataBuffer(aLength);
			m_DataOffset = aLength;
			if(enc == 1)
			{
				int j;
				for(j = 0; j < m_CurrentArgumentCount*8; j++)
				{
					// Same XOR as Encrypt. It is keyed by this side's CurrentVersion, not by the
					// version byte of the received header.
					m_DataInfoBuffer[j] = (byte) ((m_DataBufferEncrypted[j] & 0xff) ^ ((byte)CurrentVersion));
				}
				for(int i = 0; i < m_DataOffset; i++)
				{
					m_DataBuffer[i] = (byte) ((m_DataBufferEncrypted[j] & 0xff) ^ ((byte)CurrentVersion));
					j++;
				}
			} else {
				Array.Copy(m_DataBufferEncrypted, 0 , m_DataInfoBuffer, 0, m_CurrentArgumentCount*8);
				Array.Copy(m_DataBufferEncrypted, m_CurrentArgumentCount*8, m_DataBuffer, 0, m_DataOffset);
			}
			// Leaves the header length equal to the decrypted payload size.
			WriteHeaderLength(m_CurrentArgumentCount*8+m_DataOffset);
		}

		/// <summary>
		/// Only ever grows, to the next multiple of 8192 above aLength: 9000 becomes 16384, and
		/// 16384 becomes 24576. Old contents are not kept.
		/// </summary>
		private void ResizeDataBuffer(int aLength)
		{
			if(aLength > m_DataBuffer.Length || m_DataBuffer.Length != m_UNIRPC_DEFAULT_DATA_SIZE)
				if(aLength > m_DataBuffer.Length)
                    if (aLength > m_DataBuffer.Length)
                        m_DataBuffer = new byte[(aLength / m_UNIRPC_DEFAULT_DATA_SIZE + 1) * m_UNIRPC_DEFAULT_DATA_SIZE];
                    else
                        m_DataBuffer = new byte[m_UNIRPC_DEFAULT_DATA_SIZE];
		}

		/// <summary>
		/// Send the packet to a remote process via a connected stream. The data
		/// to be sent will first be encrypted and compressed according to the
		/// supplied encrypted masks.
		/// </summary>
		/// <param name="aDataOut">
		/// Stream providing the socket connection to a remote process
		/// </param>
		/// <param name="anEncryptionMask">
		/// The mask to be used to encrypt this packet
		/// </param>
		public void Send(BinaryWriter aDataOut, byte anEncryptionMask)
		{
            if (aDataOut == null)
            {
                UniRPCPacketException e = new UniRPCPacketException("The DataOutputStream is dead." + UniRPCErrorMessage.GetErrorMessage(81002));
                e.Data[U2_All_Resource.ERROR_CODE] = 81002;
                throw e;
            }
            try
            {
				// If an earlier Send failed after this step, the flags are still set and a retry
				// sends the same prepared bytes.
				if(!m_IsEncrypted){
					Encrypt(anEncryptionMask);
					m_IsEncrypted = true;
				}

				if(!m_IsCompressed){
					Compress();
					m_IsCompressed = true;
				}
				int debugLevel = 0;
				if (debugLevel > 3)
					Dump(debugLevel);
                // Header first, then payload. The header's length and masks were set by Encrypt
                // and Compress.
                aDataOut.Write(m_HeaderBuffer);

				aDataOut.Write(m_DataBufferCompressed);

				// Clearing the flags lets the same arguments be sent again, prepared afresh from
				// the unencrypted buffers.
				m_IsEncrypted = false;
				m_IsCompressed = false;
			}
			catch (IOException e){
                // Only IOException is wrapped here; other exceptions pass through unchanged.
                UniRPCPacketException pe = new UniRPCPacketException(UniRPCErrorMessage.GetErrorMessage(81009), e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
		}

		/// <summary>
		/// Send the packet to a remote process via a connected stream. The data
		/// to be sent will first be encrypted and compressed according to the
		/// supplied encrypted masks.
		/// </summary>
		/// <param name="lOutNetworkStream">
		/// Stream providing the socket connection to a remote process
		/// </param>
		/// <param name="anEncryptionMask">
		/// The mask to be used to encrypt this packet
		/// </param>
		public void Send(SslStream lOutNetworkStream, byte anEncryptionMask)
		{
			try{
				if(!m_IsEncrypted){
					Encrypt(anEncryptionMask);
					m_IsEncrypted = true;
				}

				if(!m_IsCompressed){
					Compress();
					m_IsCompressed = true;
				}
				int debugLevel = 0;
				if (debugLevel > 3)
					Dump(debugLevel);
				lOutNetworkStream.Write(m_HeaderBuffer, 0, m_HeaderBuffer.Length);

				lOutNetworkStream.Write(m_DataBufferCompressed, 0, m_DataBufferCompressed.Length);

				// Flushing ensures no part of the packet is left in the stream's buffer.
				lOutNetworkStream.Flush();
			
				m_IsEncrypted = false;
				m_IsCompressed = false;
			}
			catch (ArgumentNullException e){
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
			catch (ArgumentOutOfRangeException e){
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
			catch (IOException e){
				Exception ioe = e.InnerException; // Get the real exception which caused the I/O exception to occur
				String socketMessage;
				if(ioe != null && ioe.GetType() == typeof(SocketException)){
					SocketException se = (SocketException) ioe;
					socketMessage = "WIN32 API Error:" + se.ErrorCode.ToString() + string.Empty + se.Message + UniRPCErrorMessage.GetErrorMessage(81009);
				} else {
					socketMessage = UniRPCErrorMessage.GetErrorMessage(81009);
				}
				int dataLength = -1;
				if(m_DataBufferCompressed != null)
					dataLength = m_DataBufferCompressed.Length;
				String dataMessage = Environment.NewLine + "Error in Socket Send and dataLength:"+dataLength+Environment.NewLine;
				socketMessage = socketMessage + dataMessage;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), socketMessage);
                UniRPCPacketException pe = new UniRPCPacketException(socketMessage, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
            catch (ObjectDisposedException e)
            {
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
            }
		}

		/// <summary>
		/// Send the packet to a remote process via a connected stream. The data
		/// to be sent will first be encrypted and compressed according to the
		/// supplied encrypted masks.
		/// </summary>
		/// <param name="lOutNetworkStream">
		/// Stream providing the socket connection to a remote process
		/// </param>
		/// <param name="anEncryptionMask">
		/// The mask to be used to encrypt this packet
		/// </param>
		public void Send(NetworkStream lOutNetworkStream, byte anEncryptionMask)
		{
			try{
				if(!m_IsEncrypted){
					Encrypt(anEncryptionMask);
					m_IsEncrypted = true;
				}

				if(!m_IsCompressed){
					Compress();
					m_IsCompressed = true;
				}
				int debugLevel = 0;
				if (debugLevel > 3)
					Dump(debugLevel);
				lOutNetworkStream.Write(m_HeaderBuffer, 0, m_HeaderBuffer.Length);

				lOutNetworkStream.Write(m_DataBufferCompressed, 0, m_DataBufferCompressed.Length);

				lOutNetworkStream.Flush();
			
				m_IsEncrypted = false;
				m_IsCompressed = false;
			}
			catch (ArgumentNullException e){
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
			catch (ArgumentOutOfRangeException e){
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
			catch (IOException e){
				Exception ioe = e.InnerException; // Get the real exception which caused the I/O exception to occur
				String socketMessage;
				if(ioe != null && ioe.GetType() == typeof(SocketException)){
					SocketException se = (SocketException) ioe;
					socketMessage = "WIN32 API Error:" + se.ErrorCode.ToString() + string.Empty + se.Message + UniRPCErrorMessage.GetErrorMessage(81009);
				} else {
					socketMessage = UniRPCErrorMessage.GetErrorMessage(81009);
				}
				int dataLength = -1;
				if(m_DataBufferCompressed != null)
					dataLength = m_DataBufferCompressed.Length;
				String dataMessage = Environment.NewLine + "Error in Socket Send and dataLength:"+dataLength+Environment.NewLine;
				socketMessage = socketMessage + dataMessage;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), socketMessage);
                UniRPCPacketException pe = new UniRPCPacketException(socketMessage, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
			}
            catch (ObjectDisposedException e)
            {
                string errcodestr;
                errcodestr = UniRPCErrorMessage.GetErrorMessage(81009);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), errcodestr + e.Message);
                UniRPCPacketException pe = new UniRPCPacketException(errcodestr, e);
                pe.Data[U2_All_Resource.ERROR_CODE] = 81009;
                throw pe;
            }
		}

		/// <summary>
		/// Set/Get the compression threshold. The compression threshold sets the
		/// minimum length a packet (not including the header) must have before
		/// compression will be applied.
		/// </summary>
		/// <param name="aThreshold">The new compression threshold</param>
		public void SetCompressionThreshold(int aThreshold)
		{
			// Same rule as the CompressionThreshold setter, but with a different message.
			if(IsCompressionSupported() || aThreshold == 0)
				m_CurrentCompressionThreshold = aThreshold;
			else
                throw new UniRPCPacketException("Compression is not supported on this connection." + UniRPCErrorMessage.GetErrorMessage(81026)){Data = { [U2_All_Resource.ERROR_CODE] = 81026 }};
		}

		/// <summary>
		/// Sets the packet header's protocol version to the requested value
		/// </summary>
		/// <param name="aVersion">The packet version</param>
		public void SetVersionCurrent(int aVersion)
		{
			// CurrentVersion is also the XOR key for encryption mask 1, so it must be set before
			// Encrypt or Decrypt runs. Only its low byte is used.
			CurrentVersion = aVersion;
			m_HeaderBuffer[0] = m_UNIRPC_PATT_CHECK;
			m_HeaderBuffer[1] = (byte) ((CurrentVersion >> 0) & 0xff);
		}

		/// <summary>
		/// Write a string value to a packet. Packet arguments must be supplied in order
		/// starting with argument #0.
		/// </summary>
		/// <param name="anIndex">
		/// The argument index
		/// </param>
		/// <param name="aString">
		/// The string to be written to the packet
		/// </param>
		public void WriteString(int anIndex, string aString)
		{
			// Index 0 starts a new packet and discards earlier arguments. Any other index must
			// equal ArgumentCount, so arguments are appended strictly in order.
			if(anIndex == 0)
			{
				ResetData();
			}
			else if(anIndex != m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException("All packet arguments must be inserted in order, starting with zero." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			else if(anIndex >= m_UNIRPC_MAX_PACKET_ARGS)
			{
                UniRPCPacketException e = new UniRPCPacketException("A maximum of " + m_UNIRPC_MAX_PACKET_ARGS + " packet arguments are supported." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			byte[] s;
			// The length field is the byte count of the converted array, not the character count.
			s = UniSupportClass.ToByteArray(aString);
			m_DataInfoBuffer[anIndex*8+0] = (byte) ((s.Length >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+1] = (byte) ((s.Length >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+2] = (byte) ((s.Length >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+3] = (byte) ((s.Length) & 0xff);
			// Written as type 3, with no NUL terminator.
			m_DataInfoBuffer[anIndex*8+4] = ((3 >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+5] = ((3 >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+6] = ((3 >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+7] = 3;
			m_CurrentArgumentCount += 1;
			// The +3 leaves room for padding, so the value can end on a 4-byte boundary.
			if(s.Length+3 > m_DataBuffer.Length-m_DataOffset)
				IncreaseDataBuffer(s.Length+3);
			for(int i = 0; i < s.Length; i++)
				m_DataBuffer[m_DataOffset++] = s[i];
			// Advances to a multiple of 4, so a 5-byte value moves the offset by 8.
			m_DataOffset += ((s.Length+3)&~3)-s.Length;

			return;
		}
		
		/// <summary>
		/// Write a byte array (Unisystems binary data type) to a packet
		/// </summary>
		/// <param name="anIndex">
		/// Argument index
		/// </param>
		/// <param name="bArray">
		/// The byte array to write to the packet
		/// </param>
		public void WriteByteArray(int anIndex, byte[] bArray)
		{
			if(anIndex == 0)
			{
				ResetData();
			}
			else if(anIndex != m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException("All packet arguments must be inserted in order, starting with zero." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			else if(anIndex >= m_UNIRPC_MAX_PACKET_ARGS)
			{
                UniRPCPacketException e = new UniRPCPacketException("A maximum of " + m_UNIRPC_MAX_PACKET_ARGS + " packet arguments are supported." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			m_DataInfoBuffer[anIndex*8+0] = (byte) ((int)((uint)bArray.Length >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+1] = (byte)((int)((uint)bArray.Length >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+2] = (byte) ((int)((uint)bArray.Length >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+3] = (byte) ((bArray.Length) & 0xff);
			m_DataInfoBuffer[anIndex*8+4] = ((3 >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+5] = ((3 >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+6] = ((3 >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+7] = 3;
			m_CurrentArgumentCount += 1;
			// Same layout, growth and padding as WriteString.
			if(bArray.Length+3 > m_DataBuffer.Length-m_DataOffset)
				IncreaseDataBuffer(bArray.Length+3);
			for(int i = 0; i < bArray.Length; i++)
				m_DataBuffer[m_DataOffset++] = bArray[i];
			m_DataOffset += ((bArray.Length+3)&~3)-bArray.Length;

			return;
		}

		/// <summary>
		/// Write a byte array to a packet as a Character Array Type
		/// </summary>
		/// <param name="anIndex">
		/// Argument index
		/// </param>
		/// <param name="bArray">
		/// The byte array to write to the packet
		/// </param>
		public void WriteByteArrayAsCHAR(int anIndex, byte[] bArray)
		{
			if(anIndex == 0)
			{
				ResetData();
			}
			else if(anIndex != m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException("All packet arguments must be inserted in order, starting with zero." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			else if(anIndex >= m_UNIRPC_MAX_PACKET_ARGS)
			{
                UniRPCPacketException e = new UniRPCPacketException("A maximum of " + m_UNIRPC_MAX_PACKET_ARGS + " packet arguments are supported." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			m_DataInfoBuffer[anIndex*8+0] = (byte) ((int)((uint)bArray.Length >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+1] = (byte) ((int)((uint)bArray.Length >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+2] = (byte) ((int)((uint)bArray.Length >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+3] = (byte) ((bArray.Length) & 0xff);
			// Type 2. The length field excludes the NUL written after the bytes.
			m_DataInfoBuffer[anIndex*8+4] = ((2 >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+5] = ((2 >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+6] = ((2 >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+7] = 2;
			m_CurrentArgumentCount += 1;
			// The +4 covers the NUL plus up to 3 padding bytes.
			if(bArray.Length+4 > m_DataBuffer.Length-m_DataOffset)
				IncreaseDataBuffer(bArray.Length+4);
			for(int i = 0; i < bArray.Length; i++)
				m_DataBuffer[m_DataOffset++] = bArray[i];
			m_DataBuffer[m_DataOffset++] = 0;
			// Padding is computed over length+1, so 5 bytes plus the NUL make 6, advanced to 8.
			m_DataOffset += (((bArray.Length+1)+3)&~3)-(bArray.Length+1);

			return;
		}

		/// <summary>
		/// Increase the internal data buffer for writing values to a packet
		/// </summary>
		/// <param name="length">The minimum number of bytes to add to the data buffer</param>
		private void IncreaseDataBuffer(int length)
		{
			// Adds whole 8192-byte blocks: a request for 10 bytes adds 8192, and one for 9000 adds
			// 16384. Existing contents are copied, so m_DataOffset stays valid.
			byte[] buf = new byte[m_DataBuffer.Length+
				((length/m_UNIRPC_DEFAULT_DATA_SIZE+1)*m_UNIRPC_DEFAULT_DATA_SIZE)];
			Array.Copy(m_DataBuffer, 0, buf, 0, m_DataBuffer.Length);
			m_DataBuffer = buf;
		}

		/// <summary>
		/// Write a character array to a packet.  Packet arguments must be supplied in order
		/// starting with argument #0.
		/// </summary>
		/// <param name="anIndex">
		/// The argument index
		/// </param>
		/// <param name="aCharArray">
		/// The character array to be written to the packet
		/// </param>
		public void WriteCharArray(int anIndex, char[] aCharArray)
		{
			if(anIndex == 0)
			{
				ResetData();
			}
			else if(anIndex != m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException("All packet arguments must be inserted in order, starting with zero." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			else if(anIndex >= m_UNIRPC_MAX_PACKET_ARGS)
			{
                UniRPCPacketException e = new UniRPCPacketException("A maximum of " + m_UNIRPC_MAX_PACKET_ARGS + " packet arguments are supported." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			// Each char keeps only its low 8 bits, so characters above U+00FF lose their high
			// byte.
			byte[] s = new byte[aCharArray.Length+1];
			for(int i = 0; i < aCharArray.Length; i++)
				s[i] = (byte)(aCharArray[i] & 0xff);
			s[aCharArray.Length] = 0;
			// The length excludes the NUL, so "abc" records 3 and occupies 4 bytes with no
			// padding.
			m_DataInfoBuffer[anIndex*8+0] = (byte) ((int)((uint)(s.Length-1) >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+1] = (byte) ((int)((uint)(s.Length-1) >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+2] = (byte) ((int)((uint)(s.Length-1) >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+3] = (byte) ((s.Length-1) & 0xff);
			m_DataInfoBuffer[anIndex*8+4] = ((2 >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+5] = ((2 >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+6] = ((2 >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+7] = 2;
			m_CurrentArgumentCount += 1;
			if(s.Length+3 > m_DataBuffer.Length-m_DataOffset)
				IncreaseDataBuffer(s.Length+3);
			for(int i = 0; i < s.Length; i++)
				m_DataBuffer[m_DataOffset++] = s[i];
			m_DataOffset += ((s.Length+3)&~3)-s.Length;

			return;
		}
	
		/// <summary>
		/// Write a double value to a packet.  Packet arguments must be supplied in order
		/// starting with argument #0.
		/// </summary>
		/// <param name="anIndex">
		/// The argument index
		/// </param>
		/// <param name="aDouble">
		/// The double value to be written to the packet
		/// </param>
		public void WriteDouble(int anIndex, double aDouble)
		{
			long l;
			if(anIndex == 0)
			{
				ResetData();
			}
			else if(anIndex != m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException("All packet arguments must be inserted in order, starting with zero." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			else if(anIndex >= m_UNIRPC_MAX_PACKET_ARGS)
			{
                UniRPCPacketException e = new UniRPCPacketException("A maximum of " + m_UNIRPC_MAX_PACKET_ARGS + " packet arguments are supported." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			// The length field is 1, a count, while the value itself takes 8 bytes.
			m_DataInfoBuffer[anIndex*8+0] = ((m_UNIRPC_DOUBLE_LENGTH >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+1] = ((m_UNIRPC_DOUBLE_LENGTH >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+2] = ((m_UNIRPC_DOUBLE_LENGTH >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+3] = m_UNIRPC_DOUBLE_LENGTH;
			m_DataInfoBuffer[anIndex*8+4] = ((1 >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+5] = ((1 >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+6] = ((1 >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+7] = 1;
			m_CurrentArgumentCount += 1;
			if(8 > m_DataBuffer.Length-m_DataOffset)
				IncreaseDataBuffer(8);
			
			// Quick hack to convert double without significant change to protocol
			l = BitConverter.DoubleToInt64Bits(aDouble);
			// Most significant byte first, the order that ReadDouble reverses.
			m_DataBuffer[m_DataOffset++] = (byte) ((l >>  56) & 0xff);
			m_DataBuffer[m_DataOffset++] = (byte) ((l >>  48) & 0xff);
			m_DataBuffer[m_DataOffset++] = (byte) ((l >>  40) & 0xff);
			m_DataBuffer[m_DataOffset++] = (byte) ((l >>  32) & 0xff);
			m_DataBuffer[m_DataOffset++] = (byte) ((l >>  24) & 0xff);
			m_DataBuffer[m_DataOffset++] = (byte) ((l >>  16) & 0xff);
			m_DataBuffer[m_DataOffset++] = (byte) ((l >>  8) & 0xff);
			m_DataBuffer[m_DataOffset++] = (byte) (l & 0xff);

			return;
		}

		/// <summary>
		/// Write a double array to a packet.  Packet arguments must be supplied in order
		/// starting with argument #0.
		/// </summary>
		/// <param name="anIndex">
		/// The argument index
		/// </param>
		/// <param name="aDouble">
		/// The double array to be written to the packet
		/// </param>
		public void WriteDoubleArray(int anIndex, double[] aDouble)
		{
			long l;
			if(anIndex == 0)
			{
				ResetData();
			}
			else if(anIndex != m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException("All packet arguments must be inserted in order, starting with zero." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			else if(anIndex >= m_UNIRPC_MAX_PACKET_ARGS)
			{
                UniRPCPacketException e = new UniRPCPacketException("A maximum of " + m_UNIRPC_MAX_PACKET_ARGS + " packet arguments are supported." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			m_DataInfoBuffer[anIndex*8+0] = (byte) ((aDouble.Length >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+1] = (byte) ((aDouble.Length >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+2] = (byte) ((aDouble.Length >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+3] = (byte) aDouble.Length;
			m_DataInfoBuffer[anIndex*8+4] = ((5 >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+5] = ((5 >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+6] = ((5 >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+7] = 5;
			m_CurrentArgumentCount += 1;
			// 8 bytes per element, so 3 doubles need 24. No padding is needed because 8 is a
			// multiple of 4.
			if((m_UNIRPC_DOUBLE_LENGTH*aDouble.Length*8) > m_DataBuffer.Length-m_DataOffset)
				IncreaseDataBuffer(m_UNIRPC_DOUBLE_LENGTH*aDouble.Length*8);
			// Quick hack to convert double without significant change to protocol

			for(int i = 0; i < aDouble.Length; i++) {
				l = BitConverter.DoubleToInt64Bits(aDouble[i]);
				m_DataBuffer[m_DataOffset++] = (byte) ((l >>  56) & 0xff);
				m_DataBuffer[m_DataOffset++] = (byte) ((l >>  48) & 0xff);
				m_DataBuffer[m_DataOffset++] = (byte) ((l >>  40) & 0xff);
				m_DataBuffer[m_DataOffset++] = (byte) ((l >>  32) & 0xff);
				m_DataBuffer[m_DataOffset++] = (byte) ((l >>  24) & 0xff);
				m_DataBuffer[m_DataOffset++] = (byte) ((l >>  16) & 0xff);
				m_DataBuffer[m_DataOffset++] = (byte) ((l >>  8) & 0xff);
				m_DataBuffer[m_DataOffset++] = (byte) (l & 0xff);
			}
		}

		/// <summary>
		/// Write an integer value to a packet.  Packet arguments must be supplied in order
		/// starting with argument #0.
		/// </summary>
		/// <param name="anIndex">
		/// The argument index
		/// </param>
		/// <param name="anInteger">
		/// The integer value to be written to the packet
		/// </param>
		public void WriteInteger(int anIndex, int anInteger)
		{
			if(anIndex == 0)
			{
				ResetData();
			}
			else if(anIndex != m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException("All packet arguments must be inserted in order, starting with zero." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			else if(anIndex >= m_UNIRPC_MAX_PACKET_ARGS)
			{
                UniRPCPacketException e = new UniRPCPacketException("A maximum of " + m_UNIRPC_MAX_PACKET_ARGS + " packet arguments are supported." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			// Type 0 with length field 1. Its 4 value bytes need no padding.
			m_DataInfoBuffer[anIndex*8+0] = ((m_UNIRPC_INT_LENGTH >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+1] = ((m_UNIRPC_INT_LENGTH >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+2] = ((m_UNIRPC_INT_LENGTH >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+3] = m_UNIRPC_INT_LENGTH;
			m_DataInfoBuffer[anIndex*8+4] = ((0 >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+5] = ((0 >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+6] = ((0 >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+7] = 0;
			m_CurrentArgumentCount += 1;
			if(4 > m_DataBuffer.Length-m_DataOffset)
				IncreaseDataBuffer(4);
			m_DataBuffer[m_DataOffset++] = (byte) ((anInteger >>  24) & 0xff);
			m_DataBuffer[m_DataOffset++] = (byte) ((anInteger >>  16) & 0xff);
			m_DataBuffer[m_DataOffset++] = (byte) ((anInteger >>   8) & 0xff);
			m_DataBuffer[m_DataOffset++] = (byte) ((anInteger) & 0xff);

			return;
		}
	
		/// <summary>
		/// Write an integer array to a packet.  Packet arguments must be supplied in order
		/// starting with argument #0.
		/// </summary>
		/// <param name="anIndex">
		/// The argument index
		/// </param>
		/// <param name="anInteger">
		/// The integer array to be written to the packet
		/// </param>
		public void WriteArrayInteger(int anIndex, int[] anInteger)
		{
			if(anIndex == 0)
			{
				ResetData();
			}
			else if(anIndex != m_CurrentArgumentCount)
			{
                UniRPCPacketException e = new UniRPCPacketException("All packet arguments must be inserted in order, starting with zero." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			else if(anIndex >= m_UNIRPC_MAX_PACKET_ARGS)
			{
                UniRPCPacketException e = new UniRPCPacketException("A maximum of " + m_UNIRPC_MAX_PACKET_ARGS + " packet arguments are supported." + UniRPCErrorMessage.GetErrorMessage(81010));
                e.Data[U2_All_Resource.ERROR_CODE] = 81010;
                throw e;
			}
			m_DataInfoBuffer[anIndex*8+0] = (byte) ((anInteger.Length >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+1] = (byte) ((anInteger.Length >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+2] = (byte) ((anInteger.Length >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+3] = (byte) anInteger.Length;
			m_DataInfoBuffer[anIndex*8+4] = ((4 >>  24) & 0xff);
			m_DataInfoBuffer[anIndex*8+5] = ((4 >>  16) & 0xff);
			m_DataInfoBuffer[anIndex*8+6] = ((4 >>   8) & 0xff);
			m_DataInfoBuffer[anIndex*8+7] = 4;
			m_CurrentArgumentCount += 1;
			// 4 bytes per element, so 3 integers need 12.
			if((m_UNIRPC_INT_LENGTH*anInteger.Length*4) > m_DataBuffer.Length-m_DataOffset)
				IncreaseDataBuffer(m_UNIRPC_INT_LENGTH*anInteger.Length*4);
			for(int i = 0; i < anInteger.Length; i++){
				m_DataBuffer[m_DataOffset++] = (byte) ((anInteger[i] >>  24) & 0xff);
				m_DataBuffer[m_DataOffset++] = (byte) ((anInteger[i] >>  16) & 0xff);
				m_DataBuffer[m_DataOffset++] = (byte) ((anInteger[i] >>   8) & 0xff);
				m_DataBuffer[m_DataOffset++] = (byte) ((anInteger[i]) & 0xff);
			}
			return;
		}

		/// <summary>
		/// Set the type of this packet
		/// </summary>
		/// <param name="aType">The packet type</param>
		public void WriteMessageType(int aType) 
		{
			m_HeaderBuffer[8] = (byte) ((aType >>  24) & 0xff);
			m_HeaderBuffer[9] = (byte) ((aType >>  16) & 0xff);
			m_HeaderBuffer[10] = (byte) ((aType >>   8) & 0xff);
			m_HeaderBuffer[11] = (byte) ((aType >>  0) & 0xff);
		}

		/// <summary>
		/// Set the return code in response to a query
		/// </summary>
		/// <param name="aReturnCode">Return Code</param>
		public void WriteReturnCode(int aReturnCode) 
		{
			m_HeaderBuffer[16] = (byte) ((aReturnCode >>  24) & 0xff);
			m_HeaderBuffer[17] = (byte) ((aReturnCode >>  16) & 0xff);
			m_HeaderBuffer[18] = (byte) ((aReturnCode >>   8) & 0xff);
			m_HeaderBuffer[19] = (byte) ((aReturnCode) & 0xff);
		}
		
		/// <summary>
		/// Dump the packet using debug messages.
		/// </summary>
		private void Dump(int debugLevel)
		{
			// Higher levels print more: above 3 the arguments, above 5 the header fields, above 7
			// the raw hex, and above 8 the encrypted and compressed buffers.
			if(debugLevel > 5)
			{
                Trace.WriteLine("Packet Header Detail:");
				if(debugLevel > 7)
				{
                    Trace.WriteLine(" headerBuffer=0x");
					for(int i = 0; i < m_HeaderBuffer.Length; i++)
					{
                        string s = Convert.ToString(m_HeaderBuffer[i]&0xff, 16);
                        if (s.Length == 1)
                            Trace.WriteLine("0" + s);
                        else
                            Trace.WriteLine(s);
						if((i+1)%4==0) Trace.WriteLine(" ");
					}
					Trace.WriteLine("");
				}
				Trace.WriteLine(" Version=" + (m_HeaderBuffer[1]&0xff));
				Trace.WriteLine(" Sequence=" + (((m_HeaderBuffer[2] & 0xff) <<8) +
												  (m_HeaderBuffer[3] & 0xff)));
				if(m_IsEncrypted && m_IsCompressed)
                    Trace.WriteLine(" Encrypted & Compressed Length=");
				else if(m_IsEncrypted)
                    Trace.WriteLine(" Encrypted Length=");
				else
                    Trace.WriteLine(" Data Length=");
				Trace.WriteLine((((m_HeaderBuffer[4] & 0xff) <<24) +
							   ((m_HeaderBuffer[5] & 0xff) <<16) +
							   ((m_HeaderBuffer[6] & 0xff) <<8) +
							   (m_HeaderBuffer[7] & 0xff)));
			    Trace.WriteLine(" Type=" + (((m_HeaderBuffer[8] & 0xff) <<24) +
									      ((m_HeaderBuffer[9] & 0xff) <<16) +
									      ((m_HeaderBuffer[10] & 0xff) <<8) +
										  (m_HeaderBuffer[11] & 0xff)));
				Trace.WriteLine(" Highest Supported Version="+(m_HeaderBuffer[12]&0xff));
				Trace.WriteLine(" Compression Mask=0x" + Convert.ToString(m_HeaderBuffer[13]&0xff, 16));
				Trace.WriteLine(" Encryption Mask=0x" + Convert.ToString(m_HeaderBuffer[14]&0xff, 16));
				Trace.WriteLine(" Return Code=" + (((m_HeaderBuffer[16] & 0xff) <<24) +
							      ((m_HeaderBuffer[17] & 0xff) <<16) +
							      ((m_HeaderBuffer[18] & 0xff) <<8) +
							      (m_HeaderBuffer[19] & 0xff)));
				Trace.WriteLine(" Argument Count=" + (((m_HeaderBuffer[20] & 0xff) <<8) +
									   (m_HeaderBuffer[21] & 0xff)));
				Trace.WriteLine(" Proc Length=" + (((m_HeaderBuffer[22] & 0xff) <<8) +
									   (m_HeaderBuffer[23] & 0xff)));
			}
			if(debugLevel > 3)
			{
                Trace.WriteLine("Packet Data Detail:");
				if(debugLevel > 7)
				{
                    Trace.WriteLine(" dataInfoBuffer=0x");
					for(int i = 0; i < m_CurrentArgumentCount*8; i++)
					{
                        string s = Convert.ToString(m_DataInfoBuffer[i]&0xff, 16);
                        if (s.Length == 1)
                            Trace.WriteLine("0" + s);
                        else
                            Trace.WriteLine(s);
						if((i+1)%4==0) {
							if((i+1)%m_UNIRPC_HEADER_SIZE==0 && (i+1)<(m_CurrentArgumentCount*8)) {
								Trace.WriteLine("");
								Trace.WriteLine("                0x");
							}else
								Trace.WriteLine(" ");
						}
					}
					Trace.WriteLine("");
					Trace.WriteLine(" dataBuffer=0x");
					for(int i = 0; i < m_DataOffset; i++)
					{
						string s = Convert.ToString(m_DataBuffer[i]&0xff, 16);
                        if (s.Length == 1)
                            Trace.WriteLine("0" + s);
						else if(s.Length == 2)
							Trace.WriteLine(s);
						else
							Trace.WriteLine("(" + s  + ")");
						if((i+1)%4==0) {
							if((i+1)%m_UNIRPC_HEADER_SIZE==0) {
								Trace.WriteLine("");
								Trace.WriteLine("            0x");
							}else
								Trace.WriteLine(" ");
						}
					}
					Trace.WriteLine("");
					if(debugLevel > 8)
					{
						Trace.WriteLine(" dataBufferEncrypted=0x");
						// Needs m_DataBufferEncrypted, which only Encrypt or Decompress sets.
						for(int i = 0; i < m_DataBufferEncrypted.Length; i++)
						{
							string s = Convert.ToString(m_DataBufferEncrypted[i]&0xff, 16);
							if (s.Length == 1)
								Trace.WriteLine("0" + s);
							else if(s.Length == 2)
								Trace.WriteLine(s);
							else
								Trace.WriteLine("(" + s  + ")");
							if((i+1)%4==0) {
								if((i+1)%m_UNIRPC_HEADER_SIZE==0) {
									Trace.WriteLine("");
									Trace.WriteLine("                     0x");
								}else
									Trace.WriteLine(" ");
							}
						}
						Trace.WriteLine("");
						Trace.WriteLine(" dataBufferCompressed=0x");
						for(int i = 0; i < m_DataBufferCompressed.Length; i++)
						{
							string s = Convert.ToString(m_DataBufferCompressed[i]&0xff, 16);
							if (s.Length == 1)
								Trace.WriteLine("0" + s);
							else if(s.Length == 2)
								Trace.WriteLine(s);
							else
								Trace.WriteLine("(" + s + ")");
							if((i+1)%4==0) {
								if((i+1)%m_UNIRPC_HEADER_SIZE==0) {
									Trace.WriteLine("");
									Trace.WriteLine("                      0x");
								}else
									Trace.WriteLine(" ");
							}
						}
						Trace.WriteLine("");
					}
				}
				for(int i = 0; i < m_CurrentArgumentCount; i++)
				{
                    Trace.Write(" Argument[" + i + "]");
					int dataLength = ((m_DataInfoBuffer[i*8+0] & 0xff) <<24) +
						((m_DataInfoBuffer[i*8+1] & 0xff) <<16) +
						((m_DataInfoBuffer[i*8+2] & 0xff) <<8) +
						(m_DataInfoBuffer[i*8+3] & 0xff);
                    Trace.Write("=Length=" + dataLength);
					int dataType   = ((m_DataInfoBuffer[i*8+4] & 0xff) <<24) +
						((m_DataInfoBuffer[i*8+5] & 0xff) <<16) +
						((m_DataInfoBuffer[i*8+6] & 0xff) <<8) +
						(m_DataInfoBuffer[i*8+7] & 0xff);
                    Trace.Write("=Type=" + dataType);
                    Trace.Write("=Value=");
					// The Read methods throw on a type mismatch. Catching per argument lets the
					// rest of the dump continue.
					try{
						switch(dataType)
						{
							case 0:
								Trace.Write(ReadInteger(i));
								break;
							case 1:
								Trace.Write(ReadDouble(i));
								break;
							case 2:
								Trace.Write(new string(ReadCharArray(i)));
								break;
							case 4:
								int[] intArray = ReadIntegerArray(i);
								for(int l = 0; l < intArray.Length; l++)
									Trace.Write(intArray[l] + ",");
								break;
							case 5:
								double[] doubleArray = ReadDoubleArray(i);
								for(int d = 0; d < doubleArray.Length; d++)
									Trace.Write(doubleArray[d] + ",");
								break;
							// Type 3 values are not printed.
							case 3:
								break;
							default:
								Trace.Write("Unrecognized Data Type");
								break;
						}
					} catch (UniRPCPacketException e) {
                        Trace.WriteLine("UniRPCMessage.dump():PacketException:" + e.Message);
					}
                    Trace.WriteLine("");
				}
				Trace.WriteLine("");
			}
		}
	}
}
