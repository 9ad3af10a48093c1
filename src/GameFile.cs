/*!**********************************************************************
 *
 *  GameFile Class
 *
 ***********************************************************************/
 using System;

 using UnityEngine;

 using MTools;

 using FSLocal;


 
 /// <summary>
 /// Saves and loads a set of IGameFile interfaces as one file: a version int, a record count, then
 /// each interface's ID followed by whatever its Write produces.
 /// </summary>
 public class GameFile : System.Object
 {
    /*************************************************************
     *  GameFileReader
     *************************************************************/
     
     public class GameFileReader : MBinaryReader
     {
         /*********************************************************
          *  Methods
          *********************************************************/
          public GameFileReader() : base()
          {
          }
         
         /// <summary>
         /// The first int holds the character count in its low byte and a mask in its second byte.
         /// Each character is a following int ANDed with that mask, so only bits 8 to 15 can
         /// survive.
         /// </summary>
         public string ReadSecureString()
         {
             int c = ReadInt();
             // The count is limited to 0 to 255 characters by the 0xFF mask.
             int count = c & 0xFF;
             int value = c & 0xFF00;
             
             string ret = string.Empty;
             for( int i = 0; i < count; i++ )
             {
                 int x = ReadInt();
                 char ch = (char)(value & x); 
                 ret += ch;
             }
             return ret;
         }
         
         /// <summary>
         /// Reads one int whose bits select indices into a 12-character array that follows it, and
         /// ORs masked bits of the selected characters into the result.
         /// </summary>
         public int ReadSecureInt()
         {
             int ret  = 0;
             int v = ReadInt();
             int chv = (v >> 16) & 0xFF00;
             int chv2 = (v  ) & 0xFF;
             char[] banter = ReadCharArray( 12 );
             ret |= (  (int)(banter[ chv   ]) & 0xF);
             ret |= ( 0xF & ((int)(banter[ chv+1 ]) << 8) );
             ret |= ( 0xF & ((int)(banter[ chv2 ]) << 16) );
             ret |= ( 0xF & ((int)(banter[ chv2+1 ]) << 24) );
             return ret;
         }
     }
     
     
     /*************************************************************
     *  GameFileWriter
     *************************************************************/
     
     public class GameFileWriter : MBinaryWriter
     {
         /*********************************************************
          *  Methods
          *********************************************************/
          
          public GameFileWriter() : base()
          {
          }
          
          public void WriteSecureString( string s )
          {
          }
          
          public void WriteSecureInt( int v )
          {
          }
     }
     /*********************************************************
      *  Constants
      *********************************************************/
    private const int cVersion = 1;
    
    /*********************************************************
     *  Variables
     *********************************************************/
    //! file path
    string mFileName;   // file path or name
    
    /*********************************************************
     *  Variables
     *********************************************************/    
    MArray mFileInterfaces;
    
    
    /*********************************************************
     *  Methods
     *********************************************************/
    public GameFile( string file )
    {
        // Interfaces are kept in registration order, which is also the order SaveFile writes
        // records in.
        mFileInterfaces = new MArray( 2 );
        mFileName = file;
    }
    
    public void SetFilePath( string filePath )
    {
        mFileName = filePath;
    }
    
    /// <summary>
    /// Ignores null interfaces and empty IDs. An ID that is already registered keeps its first
    /// interface, and the new one is dropped.
    /// </summary>
    public void RegisterInterface( IGameFile i )
    {
        if( i == null )
        {
            return;
        }
        string id = i.FileID();
        if( string.IsNullOrEmpty(id) == true )
        {
            return;
        }
        int count = mFileInterfaces.count();
        for( int j = 0; j < count; j++ )
        {
            IGameFile temp = (IGameFile)(mFileInterfaces.objectAtIndex(j));
            if( temp.FileID() == id )
            {
                return;
            }
        }
        mFileInterfaces.addObject( i );
    }
    
    /// <summary>
    /// Matching is by ID rather than by reference, so any interface with the same ID removes the
    /// registered one.
    /// </summary>
    public void UnregisterInterface( IGameFile i )
    {
        if( i == null )
        {
            return;
        }
        string id = i.FileID();
        if( string.IsNullOrEmpty(id) == true )
        {
            return;
        }
        int count = mFileInterfaces.count();
        for( int j = 0; j < count; j++ )
        {
            IGameFile temp = (IGameFile)(mFileInterfaces.objectAtIndex(j));
            if( temp.FileID() == id )
            {
                mFileInterfaces.removeObjectAtIndex( j );
                return;
            }
        }
    }
    
    /// <summary>
    /// Does nothing without a path or if the writer fails to open. Any exception is logged and the
    /// writer is still closed.
    /// </summary>
    public void SaveFile()
    {
        if( null == mFileName )
        {
            return;
        }
        

        GameFileWriter writer = new GameFileWriter();
        bool open = writer.Open( mFileName, true, true );
        if( open == false )
        {
            return;
        }
        if( writer.isOpen() == false )
        {
            return;
        }
        try
        {
            // write file version
            writer.Write( cVersion );
            
            // The count written is the number registered now. LoadFile reads that many records.
            int count = mFileInterfaces.count();
            writer.Write( count );
            
            for( int i = 0; i < count; i++ )
            {
                IGameFile gameFile = (IGameFile)(mFileInterfaces.objectAtIndex( i ));
                // The ID comes before each record so LoadFile can match the record to a registered
                // interface.
                writer.WriteCharArrayAsString( gameFile.FileID() );
                gameFile.Write( writer );
            }
            
            writer.Close();
        }
        catch( Exception e )
        {
            Debug.Log( "GameFile: Error: " + e.Message );
            writer.Close();
        }
        writer = null;
    }

    /// <summary>
    /// Records are matched by ID, so their order does not matter, up to a record whose ID is not
    /// registered: reading stops there. Registered interfaces missing from the file (or after
    /// that record) are not read, and keep whatever state they had.
    /// </summary>
    public void LoadFile()
    {
        if( null == mFileName )
        {
            return;
        }
        
        GameFileReader reader = new GameFileReader();
        
        // attempt to open file
        bool open = reader.Open( mFileName );
        
        if( open == false )
        {
            return;
        }
        if( reader.IsOpen() == false )
        {
            return;
        }
        
        try
        {
            // A version other than cVersion throws, so no interface is read from the file.
            int fileVersion = reader.ReadInt();
            if( fileVersion != cVersion )
            {
                throw( new System.Exception( "Invalid File Version" ) );
            }
            
            // Only interfaces registered before LoadFile is called can receive data.
            int registeredCount = mFileInterfaces.count();
            
            int savedCount = reader.ReadInt();
            for( int i = 0; i < savedCount; i++ )
            {
                // Pairs with the WriteCharArrayAsString used for IDs in SaveFile.
                string id = reader.ReadString();
                IGameFile gameFile = null;
                for( int j = 0; j < registeredCount; j++ )
                {
                    IGameFile temp = (IGameFile)(mFileInterfaces.objectAtIndex( j ));
                    if( id == temp.FileID() )
                    {
                        gameFile = temp;
                        break;
                    }
                }
                if( gameFile != null )
                {
                    // The interface reads its own data, so it must read exactly what its Write
                    // produced, or every later record is misread.
                    gameFile.Read( reader );
                }
                else
                {
                    // An unknown ID's data cannot be skipped (no record length is stored), so the
                    // records after it are not read rather than read from the wrong position.
                    Debug.Log( "GameFile: Couldnt File: " + id );
                    break;
                }
            }
            
            
            reader.Close();
        }
        catch( Exception e )
        {
            Debug.Log( "GameFile: Error: " + e.Message );
            reader.Close();
        }
        reader = null;
    }
}
