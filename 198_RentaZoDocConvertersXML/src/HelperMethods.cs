using RentaZo.Common;
using System;
using System.Text;

namespace RentaZo.DocConverters.XML
{
	/// <summary>
	/// Helper methods
	/// </summary>
	internal class HelperMethods
	{
		/// <summary>
		/// Resolves "&amp;name;" references in text: known character references become the
		/// character, unknown named ones are kept as written. With the preview flag, every
		/// reference is wrapped in an entityReference span.
		/// </summary>
		public static string ProcessEntities( XmlFilterConfiguration_v2 filterConfig, string text, bool insertHtmlPreviewDecoration )
		{
			if ( text == null )
			{
				return null;
			}

			StringBuilder res = new StringBuilder();
			StringBuilder subRes = new StringBuilder();
			bool inEntity = false;

			for ( int i = 0; i < text.Length; i++ )
			{
				// An '&' opens a reference; its name collects in subRes until ';' closes it.
				if ( !inEntity && text[ i ] == '&' )
				{
					// we are not in an entity, but we have found a '&'
					inEntity = true;
					subRes = subRes.Remove( 0, subRes.Length );
				}
				else if ( inEntity )
				{
					// we are in an entity now
					if ( text[ i ] == '&' )
					{
						// but the '&' was not correct, just add the text
						if ( !insertHtmlPreviewDecoration )
						{
							res.Append( '&' );
							res.Append( subRes );
						}
						else
						{
							res.Append( "<span class=\"entityReference\">&amp;" );
							res.Append( subRes );
							res.AppendLine( "</span>" );
						}
						inEntity = true;
						subRes.Remove( 0, subRes.Length );
					}
					else
					{
						if ( text[ i ] == ';' )
						{
							// we have found the end of the entity to be replaced
							int charValue = XmlCommon.ResolveCharacterReference( subRes.ToString() );
							XmlEntity_v2 entity = filterConfig.GetEntity( subRes.ToString() );
							// A resolvable character reference wins unless the configured entity
							// is of type Code, which takes the switch below.
							if ( charValue > 0 && entity.Type != EntityRepresentationType.Character )
							{
                                // Numeric references are recorded only when the filter is set to
                                // save them back as entities.
                                if (filterConfig.SaveNumericalCharacterReferencesAsEntities)
								{
									filterConfig.ImportedEntities.Add( charValue, subRes.ToString(), filterConfig.GetCustomEntityNames() );
								}

								if ( !insertHtmlPreviewDecoration )
								{
									res.Append( (char)charValue );
								}
								else
								{
									res.Append( "<span class=\"entityReference\">&amp;" );
									res.Append( subRes );
									res.AppendLine( ";</span>" );
								}
							}
							else
							{
								// Entity types other than Code, Name and NameAndCode match no case
								// and add nothing, so the reference disappears from the output.
								switch ( entity.Type )
								{
									case EntityRepresentationType.Character:
										// should not be here - this entity is found
										filterConfig.ImportedEntities.Add( entity.Character, subRes.ToString(), filterConfig.GetCustomEntityNames() );
										if ( !insertHtmlPreviewDecoration )
										{
											res.Append( (char)entity.Character );
										}
										else
										{
											res.Append( "<span class=\"entityReference\">&amp;" );
											res.Append( subRes );
											res.AppendLine( ";</span>" );
										}
										break;
									case EntityRepresentationType.RentaZoTag:
									case EntityRepresentationType.InlineTag:
										// this entity is not known, let it be there
										if ( !insertHtmlPreviewDecoration )
										{
											res.Append( "&" + subRes.ToString() + ";" );
										}
										else
										{
											res.Append( "<span class=\"entityReference\">&amp;" );
											res.Append( subRes );
											res.AppendLine( ";</span>" );
										}
										break;
								}
							}
							subRes.Remove( 0, subRes.Length );
							inEntity = false;
						}
						else
						{
							subRes.Append( text[ i ] );
						}
					}
				}
				else
				{
					res.Append( text[ i ] );
				}
			}

			// Text that ends inside a reference: put the '&' and the collected name back
			// unchanged.
			if ( inEntity )
			{
				// if it's not finished, put back (this is not entity, or not finished till the end of the text)
				if ( !insertHtmlPreviewDecoration )
				{
					res.Append( '&' );
					res.Append( subRes );
				}
				else
				{
					res.Append( "<span class=\"entityReference\">&amp;" );
					res.Append( subRes );
					res.AppendLine( "</span>" );
				}
			}

			return res.ToString();
		}

		/// <summary>
		/// Trims leading and trailing CR/LF, then turns each remaining line break into '|'. For
		/// example "\r\na\r\nb\n" gives "a|b".
		/// </summary>
		public static string HandleContextNewLines( string context )
		{
			if ( context == null )
			{
				return null;
			}

			context = context.Trim( new char[] { '\r', '\n' } );
			// "\r\n" must be replaced first, or it would become "||".
			context = context.Replace( "\r\n", "|" ).Replace( "\r", "|" ).Replace( "\n", "|" );
			return context;
		}
	}
}
