using System;
using System.IO;
using DordeRo.Properties;
using EnumError = DordeRo.Interop.NativeError;
using NativeDocument = System.IntPtr;
using DordeRo;


namespace DordeRo.Plumbing
{
  /// <summary>
  /// Abstract represents any document.
  /// </summary>
  /// <remarks>
  /// A Document has simple properties - path, loaded, changed - and
  /// Open() and Save() methods that work on all types of document.
  /// </remarks>
  public abstract class Document : System.IDisposable
  {
    private bool loaded = false;
    private bool dirty = false;
    private bool closed = false;
    private OverwriteMode overwriteMode = OverwriteMode.FailIfExists; // safety first
    /// <summary>
    /// Open sets internalOverwriteMode so the opened file can be written back, and changing Path
    /// resets it to FailIfExists. Save refuses an existing file only when both this and the
    /// requested mode are FailIfExists.
    /// </summary>
    private OverwriteMode internalOverwriteMode = OverwriteMode.FailIfExists; // safety first

    private string path;
    private string temporaryPath;

    // this field is never used outside of this class
    private NativeDocument document = NativeDocument.Zero;

    #region Native object must be implemented by derived class.
    /// <summary>
    /// Called to create a native sub-class specific framework Document.
    /// </summary>
    public abstract EnumError CreateNativeObject( ref NativeDocument document );

    /// <summary>
    /// Called to open a native sub-class specific framework Document.
    /// </summary>
    public abstract EnumError OpenNativeObject();

    /// <summary>
    /// Called to save a native sub-class specific framework Document.
    /// </summary>
    /// <returns></returns>
    public abstract EnumError SaveNativeObject();

    /// <summary>
    /// Called to save an optimized version of the native sub-class specific
    /// framework Document.
    /// </summary>
    /// <returns></returns>
    public abstract EnumError SaveOptimizedNativeObject();

    /// <summary>
    /// Called to close a native sub-class specific framework Document.
    /// </summary>
    public abstract EnumError CloseNativeObject();

    /// <summary>
    /// Accesses the Catalog of the Document.
    /// </summary>
    public abstract ICatalog Catalog
    {
      get;
    }
    #endregion

    /// <summary>
    /// The native object is created lazily on first use. After Dispose has closed it, access throws
    /// instead of creating a new one.
    /// </summary>
    internal NativeDocument NativeDocument
    {
      get
      {
        if( closed )
        {
          throw new InvalidOperationException( Resources.DontUseNativeDocumentAfterClose );
        }

        if( document == NativeDocument.Zero )
        {
          Construct(); // lazy evaluation
        }

        return document;
      }
    }

    /// <summary>
    /// Indicates whether a document has been loaded.
    /// </summary>
    public bool IsLoaded
    {
      get
      {
        return loaded;
      }
    }

    #region Constructor, ~Destructor and explicit Dispose().

    protected Document()
    { }

    protected Document( string path )
    {
        Path = path;
    }


    /// <summary>
    /// Constructor takes a Stream as input.
    /// </summary>
    protected Document( Stream stream )
    {
        if( stream == null )
        {
            throw new ArgumentNullException( "stream" );
        }

        // Dispose any previously created file
        if( !String.IsNullOrEmpty( temporaryPath ) )
        {
          if( File.Exists( temporaryPath ) )
          {
            File.Delete( temporaryPath );
          }
        }

        // For streaming, create a new temporary path with the 
        // the extension from the specific type of file being built.
        // The job of this constructor is to copy the stream to the temporary
        // path so it can be worked on locally.
        temporaryPath = Utilities.CreateUniqueTempFileName( Extension );

        // The stream is copied from its current position to its end in 100 KiB chunks and is left
        // open. Extension is a virtual call from a constructor, so a derived override runs before
        // the derived constructor body.
        FileStream fs = new FileStream( temporaryPath, FileMode.Create );
        BufferedStream bstream = new BufferedStream( fs );
        Byte[] buffer = new Byte[100 * 1024];
        int bytesRead;
        while( ( bytesRead = stream.Read( buffer, 0, 100 * 1024 ) ) > 0 )
        {
            bstream.Write( buffer, 0, bytesRead );
        }

        bstream.Close();
        fs.Close();

        // The field is set directly because the document is not loaded yet. From here on path
        // points at the temporary copy.
        path = temporaryPath;
    }


    /// <summary>
    /// The destructor insures clean-up if Dispose() is not called.
    /// </summary>
    ~Document()
    {
      Dispose( false );
    }


    /// <summary>
    /// Dispose() insures clean-up of the unmanaged Document - implements Dispose pattern.
    /// </summary>
    public void Dispose()
    {
      // Exceptions are logged and rethrown. SuppressFinalize runs only when Dispose(true)
      // finished.
      try
      {
        Dispose( true );
        GC.SuppressFinalize( this );
      }
      catch( Exception e )
      {
        Console.WriteLine( "### Detected Exception in  Dispose() : 9 ###" );
        Console.WriteLine( e.Message );
        throw;
      }
    }
    #endregion

    /// <summary>
    /// Creates the native object.
    /// </summary>
    protected void Construct()
    {
      EnumError docErr;
      lock( LicenseCollection.Instance )
      {
        // Native creation runs under the shared lock. Only Success returns; Fail and any other
        // code throw.
        docErr = CreateNativeObject( ref document );
      }

      switch( docErr )
      {
        case EnumError.Fail:
          throw new InvalidOperationException( Resources.FrameworkError );

        case EnumError.Success:
          return;

        default:
          throw new InvalidOperationException( Resources.UnknownFrameworkError );
      }
    }

    /// <summary>
    /// Frees up the native object.
    /// </summary>
    protected virtual void Dispose( bool disposing )
    {
      try
      {
        // dispose the native document whether it has been closed or not
        if( document != NativeDocument.Zero )
        {
          // The handle is zeroed and closed is set under the lock, so later NativeDocument access
          // throws. The result of CloseNativeObject is not checked.
          lock( LicenseCollection.Instance )
          {
            CloseNativeObject();

            // we allow this closed-state attempt to protect against
            // programming errors only
            document = NativeDocument.Zero;
            loaded = false;
            closed = true;
          }

          // Don't hold on to a temporary file
          if( !String.IsNullOrEmpty( temporaryPath ) )
          {
            // The temporary copy made by the Stream constructor is deleted here, after the native
            // document is closed.
            if( File.Exists( temporaryPath ) )
            {
              File.Delete( temporaryPath );
              temporaryPath = null;
            }
          }
        }
      }
      catch( Exception e )
      {
        Console.WriteLine( "### Detected Exception in  Dispose() : 10 ###" );
        if( temporaryPath != null )
        {
          Console.WriteLine( "Path: " + temporaryPath );
        }
        Console.WriteLine( e.Message );
        throw;
      }
    }

    /// <summary>
    /// The path of the document. Changing it on a loaded document marks
    /// the document as changed.
    /// </summary>
    public string Path
    {
      get
      {
        return path;
      }
      set
      {
        // Changing the path of a loaded document makes it dirty and drops the permission to
        // overwrite. Saving onto an existing file at the new path then needs ForceOverwrite.
        if( loaded && ( path != value ) )
        {
          Dirty = true;
          internalOverwriteMode = OverwriteMode.FailIfExists;
        }

        path = value;
      }
    }

    /// <summary>
    /// OverwriteMode applies to a Document in one way (from Create()/Open()), and also
    /// from Save().
    /// </summary>
    public OverwriteMode OverwriteMode
    {
      get
      {
        return overwriteMode;
      }
      set
      {
        overwriteMode = value;
      }
    }

    /// <summary>
    /// Indicates whether the Document has changed since it was opened or saved.
    /// </summary>
    public bool Dirty
    {
      get
      {
        return dirty;
      }
      set
      {
        dirty = value;
      }
    }

    /// <summary>
    ///  This method creates a new document
    /// </summary>
    public virtual void Create()
    {
      internalOverwriteMode = OverwriteMode.FailIfExists;

      throw new NotImplementedException();
    }



    /// <summary>
    /// This method opens a document indicated by the path
    /// </summary>
    public void Open()
    {
      // Reading NativeDocument creates the native object if needed, before the path is checked.
      if( NativeDocument == NativeDocument.Zero )
      {
        throw new InvalidOperationException( Resources.UnknownFrameworkError );
      }

      if( IsLoaded )
      {
        throw new InvalidOperationException( Resources.DocumentAlreadyOpen );
      }

      if( String.IsNullOrEmpty( path ) )
      {
        throw new InvalidOperationException( Resources.PathMustBeSet );
      }

      if( File.Exists( path ) == false )
      {
        throw new FileNotFoundException( Resources.PathMustExist );
      }

      EnumError ret;
      lock( LicenseCollection.Instance )
      {
        ret = OpenNativeObject();
      }

      switch( ret )
      {
        case EnumError.Success:
          loaded = true;
          Dirty = false; // nothing is dirty, for save, until someone changes something
          internalOverwriteMode = OverwriteMode.ForceOverwrite; // the opened file itself may be overwritten
          return;

        case EnumError.FileHasCopyProtection:
          throw new InvalidOperationException( Resources.FileHasCopyProtection );

        default:
          throw new InvalidOperationException( Resources.UnknownFrameworkError );
      }
    }

    /// <summary>
    /// This method saves (optimized) document as path
    /// </summary>
    /// <param name="path">Path where new document will be saved.</param>
    /// <param name="mode">Overwrite mode used when saving.</param>
    public void SaveOptimizedAs( string path, OverwriteMode mode )
    {
      // The path is set before saving, so a failed save leaves the new path in place and Dirty
      // still set.
      this.Path = path;
      SaveOptimized( mode );
    }

    public void SaveOptimized()
    {
      SaveOptimized( overwriteMode );
    }

    public void SaveOptimizedAs( string path )
    {
      this.Path = path;
      SaveOptimized( overwriteMode );
    }

    public void SaveOptimized( OverwriteMode mode )
    {
        Save( mode, true );
    }

    public void SaveAs( string path, OverwriteMode mode )
    {
      this.Path = path;
      Save( mode );
    }

    public void Save()
    {
      Save( overwriteMode );
    }

    public void SaveAs( string path )
    {
      this.Path = path;
      Save( overwriteMode );
    }

    public void Save( OverwriteMode mode )
    {
        Save( mode, false );
    }
    /// <summary>
    /// Saves the document to the Path, possibly overwriting depending on the mode.
    /// </summary>
    public void Save( OverwriteMode mode, bool useOptimizer )
    {
      // Checks run in this order: licence, native object, loaded, changed, path, overwrite. An
      // unchanged document throws DocumentNotModified unless a new path set through Path has
      // marked it dirty.
      if( CynoLio.LicenseCollection.FreeOk() != true )
      {
        throw new InvalidOperationException( Resources.LicenseViolation );
      }

      if( NativeDocument == NativeDocument.Zero )
      {
        throw new InvalidOperationException( Resources.UnknownFrameworkError );
      }

      if( IsLoaded == false )
      {
        throw new InvalidOperationException( Resources.DocumentMustBeOpen );
      }

      if( this.Dirty == false )
      {
        throw new InvalidOperationException( Resources.DocumentNotModified );
      }

      if( String.IsNullOrEmpty( path ) )
      {
        throw new InvalidOperationException( Resources.PathMustBeSet );
      }

      // Only allow overwriting if the specified mode says that it should be allowed
      if( ( this.internalOverwriteMode == OverwriteMode.FailIfExists ) &&
        ( File.Exists( path ) == true ) && ( mode == OverwriteMode.FailIfExists ) )
      {
        throw new InvalidOperationException( Resources.FileAlreadyExists );
      }

      EnumError ret;
      lock( LicenseCollection.Instance )
      {
        if( !useOptimizer )
        {
            ret = this.SaveNativeObject();
        }
        else
        {
            ret = this.SaveOptimizedNativeObject();
        }
      }

      switch( ret )
      {
        case EnumError.Success:
          // Dirty is cleared only on success. Every failure code throws and leaves it set.
          Dirty = false; // nothing is dirty, for save
          break;

        case EnumError.UserNoOwner:
          throw new InvalidOperationException( Resources.UserButNoOwner );

        case EnumError.NoUserNoOwner:
          throw new InvalidOperationException( Resources.NoUserAndNoOwner );

        case EnumError.NoUserOwner: // no message for this owner password only document
          throw new InvalidOperationException( Resources.UnknownFrameworkError );

        default:
          throw new InvalidOperationException( Resources.UnknownFrameworkError );
      }
    }

    /// <summary>
    /// Provides the file extension for the sub-classes.
    /// </summary>
    protected virtual string Extension
    {
      get
      {
        // This is the default extension for the temporary file that the Stream constructor
        // creates.
        return ".rnd";
      }
    }
  }
}
