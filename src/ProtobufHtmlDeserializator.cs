/*
 * Rebuilds a protobuf ResponseEnvelope from an HTML rendering in which each field is a key, then a
 * `">` marker, then a value ending in `</span>`. GetProtobuf drives the work. GetPayload pulls out
 * the quoted payload and turns its backslash escapes back into raw bytes. GetValueFromHtml reads
 * correlation_id, content_encoding and code, each found by its first occurrence in the text. Any
 * exception while parsing makes GetProtobuf log the error and return null. The one exception is a
 * code string that Enum.Parse rejects, which is logged and becomes ERROR.
 */
using System;
public class ProtobufHtmlDeserializator
{
    static string BEG_DATA_SIG = "\">";
    static string END_DATA_ATTR_SIG = "</span>";
    /// <summary>
    /// The payload value is quoted, so its end marker is a closing quote followed by
    /// `&lt;/span&gt;`.
    /// </summary>
    static string END_DATA_SIG = "\"" + END_DATA_ATTR_SIG;
    
    /// <summary>
    /// Maps the letter after a backslash to its control character. Any other letter is returned
    /// unchanged.
    /// </summary>
    static private char GetUnescapedChar(char symb)
    {
        switch (symb)
        {
            case 'a':
                return '\a';
            case 'b':
                return '\b';
            case 'f':
                return '\f';
            case 'n':
                return '\n';
            case 'r':
                return '\r';
            case 't':
                return '\t';
            case 'v':
                return '\v';
                default:
            return symb;
        }
    }
    
    /// <summary>
    /// Searches for `"&gt;` from the first occurrence of the key, then takes the text up to the
    /// next `&lt;/span&gt;` and trims it. A missing key makes IndexOf return -1, and the next
    /// search then throws, which GetProtobuf catches.
    /// </summary>
    static private string GetValueFromHtml(string message, string key)
    {
        var i = message.IndexOf( key );
        var bStart = message.IndexOf( BEG_DATA_SIG, i ) + BEG_DATA_SIG.Length;
        var bEnd = message.IndexOf( END_DATA_ATTR_SIG, bStart );
        var data = message.Substring( bStart, bEnd - bStart );
        data = data.Trim();
        return data;
    }

    static private byte[] GetPayload( string message )
    {
        int i = message.IndexOf( "payload" );
        if( i == -1 )
        {
            return null;
        }
        
        // The extra +1 skips the opening quote of the payload value.
        var pStart = message.IndexOf( BEG_DATA_SIG, i ) + BEG_DATA_SIG.Length + 1;
        var pEnd = message.IndexOf( END_DATA_SIG, pStart );
        var binStr = message.Substring( pStart, pEnd - pStart ); 

        // Escapes only ever shrink the text, so the escaped length is an upper bound for the byte
        // count. Array.Resize trims the array to the bytes actually written.
        byte[] payload = new byte[binStr.Length];
        int payloadCount = 0;
        
        for( int j = 0; j < binStr.Length; j++ )
        {
            if( binStr[j] == '\\' )
            {
                char escapedSymb = binStr[j+1];
                if( Char.IsLetter( escapedSymb ) )
                {
                    byte unescaped = (byte)GetUnescapedChar( escapedSymb );
                    payload[payloadCount++] = unescaped;
                    j++;
                }
                else if( Char.IsDigit( escapedSymb ) )
                {
                    // Three octal digits follow the backslash; for example, "\101" becomes 65.
                    // Then j += 3, plus the loop's increment, moves past the backslash and all
                    // three digits. A value above 255, such as "\777", throws an
                    // OverflowException.
                    byte converted = Convert.ToByte( binStr.Substring( j + 1, 3 ), 8 );
                    payload[payloadCount++] = converted;
                    j += 3;
                }
                else if( escapedSymb == '"' ||  escapedSymb == '\'' || escapedSymb == '\\' )
                {
                    j++;
                    payload[payloadCount++] = (byte)escapedSymb;
                }
                else
                {
                    // Only the backslash is consumed here, so the next pass copies the unknown
                    // character as an ordinary byte.
                    Log.Error( "Cant parse html protobuf: \\" + binStr[j+1] );
                }
            }
            else
            {
                // Casting to byte keeps only the low 8 bits of each character.
                payload[payloadCount++] = (byte)binStr[j];
            }
        }
        
        Array.Resize( ref payload, payloadCount );
        Log.Info( "GetProtobuf html: payload parsed" );

        return payload;
    }

    static public Protos.ResponseEnvelope GetProtobuf( string message )
    {
        var protobuf = new Protos.ResponseEnvelope();

        try
        {
            protobuf.Payload = GetPayload( message );
            // The correlation id and content encoding are read only when a payload was found. The
            // code is read in every case.
            if( protobuf.Payload != null )
            {
                protobuf.CorrelationId = Convert.ToInt32( GetValueFromHtml( message, "correlation_id" ) );
                string contentEncoding = GetValueFromHtml( message, "content_encoding" );
                // Any encoding text other than this exact string is treated as UNENCODED.
                if( contentEncoding == "GZIP_CONTENT_ENCODING" )
                {
                    protobuf.ContentEncoding = Protos.ContentEncoding.GZIP_CONTENT_ENCODING;
                }
                else
                {
                    protobuf.ContentEncoding = Protos.ContentEncoding.UNENCODED;
                }
            }

            var codeStr = GetValueFromHtml( message, "code" );
            // Underscores are removed before parsing, so a code written as "A_B" must match an
            // enum member named "AB". Enum.Parse is case-sensitive and also accepts numeric text.
            codeStr = codeStr.Replace( "_", string.Empty );
            try
            {
                protobuf.Code = (Protos.ResponseCode)Enum.Parse( typeof( Protos.ResponseCode ), codeStr );
            }
            catch ( Exception e )
            {
                Log.Error( "GetProtobuf failed to parse result Code: " + codeStr + ". Msg: " + e.Message );
                protobuf.Code = Protos.ResponseCode.ERROR;
            }

            protobuf.Message = "ResponseEnvelope";
        }
        catch( Exception e )
        {
            Log.Error( "GetProtobuf failed to parse html: " + e.Message );
            return null;
        }

        return protobuf;
    }
}
