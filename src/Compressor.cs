/*
 * Turns strings into Base64 text and back, using GZip behind a 4-byte length header, and also
 * reads a zip-archive format with a GZip fallback. With IsOptional set, a leading '0' or '1' marks
 * whether the rest is plain text or compressed data, so both sides must pass the same flag.
 */
using System;
using System.Text;
using System.IO;
using Ionic.Zip;
using Ionic.Zlib;

public class Compressor
{
    public static string CompressStringGZip( string text, bool IsOptional )
    {
        if ( IsOptional )
        {
            // A short text, such as one of 1500 characters, is stored as "0" followed by the text
            // unchanged; the same happens at any length while the unit chart is being exported.
            if ( text.Length < 2000 || Game.Instance.IsExportingUnitRelativeChart )
                return "0" + text;
        }
        byte[] buffer = Encoding.UTF8.GetBytes( text );
        var memoryStream = new MemoryStream();

        byte[] gZipBuffer;
        // The stream is left open on close, so the compressed bytes can still be read back from
        // memoryStream after Close flushes them.
        using ( var gZipStream = new GZipStream( memoryStream, CompressionMode.Compress, true ) )
        {
            gZipStream.Write( buffer, 0, buffer.Length );
            gZipStream.Close();

            memoryStream.Position = 0;
            gZipBuffer = new byte[ memoryStream.Length ];
            memoryStream.Read( gZipBuffer, 0, gZipBuffer.Length );
        }

        // The layout is a 4-byte uncompressed byte count in BitConverter byte order, then the GZip
        // data; the count is of UTF-8 bytes, not characters.
        var properBuffer = new byte[ gZipBuffer.Length + 4 ];
        Buffer.BlockCopy( gZipBuffer, 0, properBuffer, 4, gZipBuffer.Length );
        Buffer.BlockCopy( BitConverter.GetBytes( buffer.Length ), 0, properBuffer, 0, 4 );
        string Ret = Convert.ToBase64String( properBuffer );
        if ( IsOptional )
            Ret = "1" + Ret;
        return Ret;
    }
    public static string DecompressStringGZip( string compressedText, bool IsOptional )
    {
        char FirstChar;
        if ( IsOptional )
        {
            FirstChar = compressedText[ 0 ];
            compressedText = compressedText.Substring( 1 );
            // A '0' prefix means the rest was never compressed; any other first character is
            // treated as compressed.
            if ( FirstChar == '0' )
                return compressedText;
        }
        byte[] gZipBuffer = Convert.FromBase64String( compressedText );
        using ( var memoryStream = new MemoryStream() )
        {
            int dataLength = BitConverter.ToInt32( gZipBuffer, 0 );
            if ( dataLength < 0 )
                throw new InvalidDataException( "Invalid decompressed length: " + dataLength );
            memoryStream.Write( gZipBuffer, 4, gZipBuffer.Length - 4 );

            memoryStream.Position = 0;
            using ( var outputStream = new MemoryStream() )
            {
                using ( var gZipStream = new GZipStream( memoryStream, CompressionMode.Decompress ) )
                {
                    byte[] chunk = new byte[ 4096 ];
                    int remaining = dataLength;
                    // Reading stops after the header's byte count or when the stream ends,
                    // whichever comes first, so a short stream yields shorter text rather than an
                    // error.
                    while ( remaining > 0 )
                    {
                        int read = gZipStream.Read( chunk, 0, Math.Min( chunk.Length, remaining ) );
                        if ( read <= 0 )
                            break;
                        outputStream.Write( chunk, 0, read );
                        remaining -= read;
                    }
                    gZipStream.Close();
                }

                return Encoding.UTF8.GetString( outputStream.ToArray() );
            }
        }
    }
    public static string DecompressStringBig(string compressedText)
    {
        try
        {
            return System.Text.Encoding.UTF8.GetString(Compressor.DecompressBytesBig(System.Convert.FromBase64String(compressedText)));
        }
        catch ( Exception ex )
        {
            try
            {
                // Falls back to the length-prefixed GZip layout without a flag character; if that
                // also fails, the first error is logged and rethrown.
                return DecompressStringGZip( compressedText, false );
            }
            catch
            {
            }
            Configuration.WriteToErrorFile( "DecompressStringErrors.txt", "DecompressStringBig", "compressedText:" + compressedText + "\nERROR: " + ex.ToString() );
            throw;
        }
    }
    public static byte[] DecompressBytesBig(byte[] input)
    {
        using (var msi = new MemoryStream(input))
        using (var zi = new ZipInputStream(msi))
        using (var mso = new MemoryStream())
        {
            // Only the first archive entry is read; an archive with no entries yields an empty
            // array.
            ZipEntry nextEntry = zi.GetNextEntry();
            if (nextEntry != null)
            {
                byte[] array = new byte[4096];
                while (true)
                {
                    int bytesRead = zi.Read(array, 0, array.Length);
                    if (bytesRead > 0)
                    {
                        mso.Write(array, 0, bytesRead);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            using (var br = new BinaryReader(mso))
            {
                byte[] result = new byte[mso.Length];
                mso.Seek(0L, SeekOrigin.Begin);
                br.Read(result, 0, (int)mso.Length);
                return result;
            }
        }
    }
}
