/*
 * Carries a machine translation hit, or the exceptions raised instead of one, across a process
 * boundary in compact binary form. The constructor that takes a MachineTranslatableHit copies that
 * hit's fields, or keeps only the exceptions when the hit is null. CompactSave writes a set of
 * flags, then either the hit fields or the exception array, then an optional extension region. The
 * ByteBuffer constructor reads the same layout back in the same order.
 */
using Bridarix.Utils.Serialization;

using RentaZo.CoreStructures;

using System;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Dummy object for transferring the bare minimum information about MT hits between processes.
    /// </summary>
    public class MTHitRemote : ICompactSerializable
    {
        public string PluginName { get; set; }

        public string PluginID { get; set; }

        public Segment SourceSegment { get; private set; }

        public Segment TranslatedSegment { get; private set; }

        public double Confidence;

        public string ConfidenceProviderName;

        public string Info;

        public Exception[] Exceptions;

        public MTHitRemote()
        {
        }

        public MTHitRemote( MachineTranslatableHit machineTranslatableHit, Exception[] exceptions )
        {
            // A non-null hit takes precedence: the exceptions argument is then ignored, so the
            // saved form takes the hit branch.
            if( machineTranslatableHit != null )
            {
                this.Confidence = machineTranslatableHit.Confidence;
                this.Info = machineTranslatableHit.Info;
                this.PluginName = machineTranslatableHit.PluginName;
                this.PluginID = machineTranslatableHit.PluginID;
                this.SourceSegment = machineTranslatableHit.GetText1;
                this.TranslatedSegment = machineTranslatableHit.GetText2;
                this.ConfidenceProviderName = machineTranslatableHit.ConfidenceProviderName;
            }
            else
            {
                this.Exceptions = exceptions;
            }
        }

        #region Serialization

        public void CompactSave( ByteBuffer buf )
        {
            // The extension region only carries ConfidenceProviderName, so it is written only when
            // that name is non-empty; flag 3 repeats the same test for the reader.
            bool addedExtension = !String.IsNullOrEmpty( ConfidenceProviderName );
            CompactSerializationHelper csh = new CompactSerializationHelper( buf, addedExtension );
            if( !String.IsNullOrEmpty( Info ) )
                csh.SetFlag( 1 );
            if( Exceptions != null )
                csh.SetFlag( 2 );
            if( !String.IsNullOrEmpty( ConfidenceProviderName ) )
                csh.SetFlag( 3 );
            csh.SaveFlags();

            // Flag 2 picks the layout: without exceptions both segments must be set, and the
            // fields below must be read back in exactly this order.
            if( Exceptions == null )
            {
                this.SourceSegment.CompactSave( buf );
                this.TranslatedSegment.CompactSave( buf );
                buf.WriteDouble( this.Confidence );
                if( !string.IsNullOrEmpty( this.Info ) )
                    buf.WriteString( this.Info );
                // Null plugin names are written as empty strings, so a round trip turns null into
                // empty, while an empty Info is not written at all and reads back as null.
                buf.WriteString( PluginName ?? string.Empty );
                buf.WriteString( PluginID ?? string.Empty );
            }
            else
            {
                buf.CompactSaveArray( Exceptions, false, ( Exception e, ByteBuffer b ) => b.WriteBinary( e ), false );
            }

            if( addedExtension )
            {
                csh.StartSkipBytesRegion();
                if( !String.IsNullOrEmpty( ConfidenceProviderName ) )
                {
                    buf.WriteString( ConfidenceProviderName ?? string.Empty );
                }
                csh.EndSkipBytesRegion();
            }
        }

        public MTHitRemote( ByteBuffer buf )
        {
            CompactSerializationHelper csh = new CompactSerializationHelper( buf );
            if( !csh.IsFlagSet( 2 ) )
            {
                this.SourceSegment = new Segment( buf );
                this.TranslatedSegment = new Segment( buf );
                this.Confidence = buf.ReadDouble();
                if( csh.IsFlagSet( 1 ) )
                    this.Info = buf.ReadString();
                else
                    this.Info = null;
                this.PluginName = buf.ReadString();
                this.PluginID = buf.ReadString();
            }
            else
                this.Exceptions = buf.CreateAndCompactLoadArray<Exception>( false, ( ByteBuffer b ) => b.ReadBinary<Exception>() );

            // Starts as an empty string, so a stream without the extension region, or with flag 3
            // clear, yields empty rather than null.
            ConfidenceProviderName = "";
            if( csh.GetSkipBytes() )
            {
                if( csh.IsFlagSet( 3 ) )
                    ConfidenceProviderName = buf.ReadString();
                // After reading the fields it knows, the reader moves to the end of the region, so
                // any further bytes in it are passed over.
                csh.SkipToEndOfSkipRegion();
            }
        }

        #endregion
    }
}
