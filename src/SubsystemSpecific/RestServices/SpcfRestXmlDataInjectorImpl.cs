using System;
using System.Text;
using System.Reflection;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Collection;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Type;
using Intuit.Spc.Foundations.Subsystem.RestServices;
using Intuit.Spc.Foundations.Primary.Serialization;
using Intuit.Spc.Foundations.Primary.Xml;

namespace Intuit.Spc.Foundations.SubsystemSpecific.RestServices
{
	/// <summary>
	/// This XML data injector is used to marshall dynamic data behind the scenes. The implementation that ships
	/// with SPC Foundations handles propagation of dynamic properties and specializations. Dynamic properties arbitrarily
	/// extend the properties defined for an entity type and dynamic specializations are allowed to be
	/// added to entity instances. SpcfEntity is the base for DAO Framework types. The default implementation can be
	/// overridden to, for example, gather custom client information, etc. Because the data added here
	/// is opaque to corridor types, it is added to the data stream (payload) alongside the serialized object
	/// </summary>
	public class SpcfRestXmlDataInjectorImpl : SpcfRestXmlDataInjector
	{
		/// <summary>
		/// XML element represented here
		/// </summary>
		public const string EntityExtensionsTag = "ExtendedAttributes";
		
		/// <summary>
		/// XML element represented here
		/// </summary>
		public const string EntityDynamicPropsTag = "SpecializedAttributes";
		
		/// <summary>
		/// XML element represented here
		/// </summary>
		public const string EntityCustomPropsTag = "CustomizedAttributes";
		
		/// <summary>
		/// XML attribute represented here
		/// </summary>
		public const string EntityDynamicTypeAttr = "DynamicEntityType";
		
		/// <summary>
		/// XML attribute represented here
		/// </summary>
		public const string EntityDynamicModelAttr = "DynamicEntityModel";
		
		/// <summary>
		/// XML attribute represented here
		/// </summary>
		public const string EntityDynamicVersionAttr = "DynamicEntityVersion";
		
		/// <summary>
		/// XML element represented here
		/// </summary>
		public const string EntityDynamicPropTag = "Attribute";
		
		/// <summary>
		/// XML element represented here
		/// </summary>
		public const string EntityCustomPropTag = "Attribute";
		
		/// <summary>
		/// XML attribute represented here
		/// </summary>
		public const string EntityDynamicPropNameAttr = "Name";
		
		/// <summary>
		/// XML attribute represented here
		/// </summary>
		public const string EntityCustomPropNameAttr = "Name";

		/// <summary>
		/// Used by base implementation to prevent circular serialization issues.
		/// </summary>
		SpcfHashSet<object> mIdSet = SpcfHashSet<object>.CreateInstance<object>();

		/// <summary>
		/// Constants for XML serialization
		/// </summary>
		private const string LessThan = "<";
		private const string GreaterThan = ">";
		private const string LessThanSlash = "</";
		private const string NamespaceAttributePrefix = "xmlns:";
		private const string Colon = ":";
		private const string Space = " ";
		private const string Equal = "=";
		private const string Quote = "\"";
		
		public SpcfRestXmlDataInjectorImpl()
		{
		}
		
		/// <summary>
		/// Determines whether the passed entity has dynamic extensions, specializations, or custom properties, and if so,
		/// it propagates them to the message. Entity's getters and methods are accessed using reflection, because SpcfEntity
		/// is too primitive an entity type to know about dynamic extensions, specializations, and custom properties.
		/// </summary>
		public override string GetInjectedData(object serializedObject, ISpcfObjectResolver objectResolver)
		{
			SpcfParamValidator.CheckIsNotNull(serializedObject, "serializedObject");
			
			// An object already seen since the last Reset yields no injected data. This keeps
			// SerializeObject, which hands this injector back to the binder, from recursing
			// through cyclic graphs.
			if(mIdSet.Contains(serializedObject)) return "";
			
			// The object is recorded before any nested serialization starts, so a re-entrant call
			// for the same object returns "" instead of looping.
			mIdSet.Add(serializedObject);
			
			SpcfStringBuilder resultBuilder = SpcfStringBuilder.CreateInstance();

			SpcfStringBuilder extendedBuilder = null;
			SpcfStringBuilder specializedBuilder = null;
			SpcfStringBuilder customBuilder = null;
			
			try
			{
				// A non-entity object throws InvalidCastException here. That exception is
				// swallowed below, so the method returns "" for it, but it stays in mIdSet.
				SpcfEntity entity = (SpcfEntity)serializedObject;
				SpcfAbstractEntityType et = entity.EntityInfo.InstanceDefinition;
				
				if(et != null)
				{
					ISpcfDataList<SpcfEntityType> extensions = et.ExtendingTypesClosure;
					
					if(extensions != null && extensions.Size > 0)
					{
						ISpcfIterator<SpcfEntityType> iter = extensions.Iterator;

						extendedBuilder = SpcfStringBuilder.CreateInstance();
						
						while(iter.HasNext())
						{
							SpcfEntityType et_obj = iter.Next();
							Type clazz = et_obj.ActualType;
							
							SpcfEntity extended = entity.GetExtension(clazz);
							
							if(extended != null)
							{
								string extended_xml = SerializeObject(extended, objectResolver);
								
								// Every extension gets its own wrapper element, so n extensions
								// present on the entity produce n sibling ExtendedAttributes
								// elements.
								extendedBuilder.Append(BeginTag(EntityExtensionsTag, null, "Spcf", "Spcf"));
								extendedBuilder.Append(extended_xml);
								extendedBuilder.Append(EndTag(EntityExtensionsTag, "Spcf"));
							}
						}
					}

					// This list is created even without a dynamic specialization. In that case it
					// stays empty and the CustomizedAttributes tag is written without the
					// DynamicEntity attributes.
					SpcfArrayList<SpcfPair<string, string>> dynamicEntityAttrs = SpcfArrayList<object>.CreateInstance<SpcfPair<string, string>>();

					if(entity.EntityInfo.HasDynamicSpecialization())
					{
						SpcfDynamicEntityType det = entity.EntityInfo.DynamicSpecialization;
						
						if(det != null)
						{
							SpcfPair<string, string> nv_1 = new SpcfPair<string, string>();
							
							nv_1.KeyItem = EntityDynamicTypeAttr;
							nv_1.ValueItem = det.Name;
							
							dynamicEntityAttrs.Add(nv_1);
							
							nv_1 = new SpcfPair<string, string>();
							
							nv_1.KeyItem = EntityDynamicModelAttr;
							nv_1.ValueItem = det.ModelName;
							
							dynamicEntityAttrs.Add(nv_1);
							
							nv_1 = new SpcfPair<string, string>();
							
							nv_1.KeyItem = EntityDynamicVersionAttr;
							// The version is written as text. InjectedDataFound parses it back
							// with Convert.ToInt32, so it has to remain an integer string.
							nv_1.ValueItem = det.ModelVersion.ToString();
							
							dynamicEntityAttrs.Add(nv_1);
							
							// The getter is called through reflection by name because SpcfEntity
							// does not expose it directly. A missing method surfaces as an
							// SpcfApplicationException through InnermostPortableException.
							ISpcfDataList<SpcfDynamicPropertyDefinition> dynprops = ExecuteGetter<ISpcfDataList<SpcfDynamicPropertyDefinition>>(det, "getDynamicPropertyDefinitionsClosure");

							if(dynprops != null && dynprops.Size > 0)
							{
								specializedBuilder = SpcfStringBuilder.CreateInstance();

								// The DynamicEntityType, Model and Version attributes are written
								// only when there is at least one dynamic property definition. If
								// there is none, the specialization itself does not appear in the
								// payload.
								specializedBuilder.Append(BeginTag(EntityDynamicPropsTag, dynamicEntityAttrs, "Spcf", "Spcf"));

								for (int i = 0; i < dynprops.Size; i++)
								{
									SpcfDynamicPropertyDefinition prop = dynprops.GetItem(i);
									string prop_name = prop.Name;
									string dynamic_prop_xml = SerializeProperty(entity, prop, objectResolver);
									
									// Properties whose value serializes to an empty string, such
									// as a null value, are left out. On reading back they are not
									// set.
									if(dynamic_prop_xml != null && !dynamic_prop_xml.Equals(""))
									{
										SpcfArrayList<SpcfPair<string, string>> dynamic_prop_attrs = SpcfArrayList<object>.CreateInstance<SpcfPair<string, string>>();
										
										dynamic_prop_attrs.Add(new SpcfPair<string, string>(EntityDynamicPropNameAttr, prop_name));
										
										specializedBuilder.Append(BeginTag(EntityDynamicPropTag, dynamic_prop_attrs, "Spcf", "Spcf"));
										specializedBuilder.Append(dynamic_prop_xml);
										specializedBuilder.Append(EndTag(EntityDynamicPropTag, "Spcf"));
									}
								}
	
								specializedBuilder.Append(EndTag(EntityDynamicPropsTag, "Spcf"));
							}
						}
					}
					
					ISpcfDataList<SpcfDynamicPropertyDefinition> custom_props = et.CustomizingPropertyDefinitionsClosure;
					
					if(custom_props != null && custom_props.Size > 0)
					{
						customBuilder = SpcfStringBuilder.CreateInstance();

						// The same specialization attributes are repeated on the custom block. If
						// an entity has a specialization but no dynamic property definitions, this
						// is the only place they are emitted.
						customBuilder.Append(BeginTag(EntityCustomPropsTag, dynamicEntityAttrs, "Spcf", "Spcf"));

						ISpcfIterator<SpcfDynamicPropertyDefinition> iter = custom_props.Iterator;
						
						while(iter.HasNext())
						{
							SpcfDynamicPropertyDefinition prop = iter.Next();
							
							string custom_prop_xml = SerializeProperty(entity, prop, objectResolver);
							
							if(custom_prop_xml != null && !custom_prop_xml.Equals(""))
							{
								string custom_prop_name = prop.Name;
								SpcfArrayList<SpcfPair<string, string>> custom_prop_attrs = SpcfArrayList<object>.CreateInstance<SpcfPair<string, string>>();
								
								custom_prop_attrs.Add(new SpcfPair<string, string>(EntityCustomPropNameAttr, custom_prop_name));
								
								customBuilder.Append(BeginTag(EntityCustomPropTag, custom_prop_attrs, "Spcf", "Spcf"));
								customBuilder.Append(custom_prop_xml);
								customBuilder.Append(EndTag(EntityCustomPropTag, "Spcf"));
							}
						}
						
						customBuilder.Append(EndTag(EntityCustomPropsTag, "Spcf"));
					}
				}
			}
			catch(InvalidCastException)
			{

			}
			
			// The output order is always extensions, then specialized attributes, then customized
			// attributes. If nothing was produced, the result is an empty string.
			if((specializedBuilder != null && specializedBuilder.Length > 0) || (customBuilder != null && customBuilder.Length > 0) || (extendedBuilder != null && extendedBuilder.Length > 0))
			{
				if(extendedBuilder != null && extendedBuilder.Length > 0)
				{
					resultBuilder.Append(extendedBuilder);
				}
				
				if(specializedBuilder != null && specializedBuilder.Length > 0)
				{
					resultBuilder.Append(specializedBuilder);
				}
				
				if(customBuilder != null && customBuilder.Length > 0)
				{
					resultBuilder.Append(customBuilder);
				}
			}
			return resultBuilder.ToString();
		}

		/// <summary>
		/// When data emitted by a previous invocation of GetInjectedData is received here, it is unmarshalled and set into the dynamic specialization
		/// and properties of the entity here. The base implementation in SPCF only deals with extended entities, dynamic specializations, and
		/// dynamic or custom properties.
		/// </summary>
		public override void InjectedDataFound(object deserializedObject, string xml, ISpcfObjectResolver objectResolver)
		{
			SpcfParamValidator.CheckIsNotNull(deserializedObject, "deserializedObject");
			SpcfParamValidator.CheckIsNotNull(xml, "xml");
			
			try
			{
				SpcfEntity entity = (SpcfEntity)deserializedObject;
				
				// The string is turned into bytes and parsed by SpcfRestXmlInjectedData, which
				// supplies the extension, dynamic and custom lists read below.
				SpcfMemoryStream ms = new SpcfMemoryStream(SpcfStringUtil.GetBytes(xml));
				
				SpcfRestXmlInjectedData ret = new SpcfRestXmlInjectedData(ms);
				
				SpcfList<string> ext = ret.EntityExtensions;
				
				if(ext != null && ext.Size > 0)
				{
					for(int i = 0; i < ext.Size; i++)
					{
						string ext_xml = ext.GetItem(i);
						
						// Each extension is linked in both directions, first from the extension
						// back to its base entity and then from the entity to the extension.
						SpcfEntity ext_ent = (SpcfEntity)DeserializeObject(ext_xml, objectResolver);
						
						EntityHelper.SetExtendedEntity(ext_ent, entity);
						EntityHelper.SetExtension(entity, ext_ent);
					}
				}
				
				string dynamicTypeName = ret.DynamicEntityType;
				string dynamicTypeModel = ret.DynamicEntityTypeModel;
				string dynamicTypeVersion = ret.DynamicEntityTypeModelVersion;
				
				// The specialization is restored only when all three values are non-empty.
				// Convert.ToInt32 throws FormatException on a version that is not numeric, and
				// that exception is not caught here.
				if(dynamicTypeName != null && !dynamicTypeName.Equals("") && dynamicTypeModel != null && !dynamicTypeModel.Equals("") && dynamicTypeVersion != null && !dynamicTypeVersion.Equals(""))
				{
					SpcfDynamicEntityType det = SpcfAbstractEntityType.GetDynamicEntityType(dynamicTypeName, dynamicTypeModel, Convert.ToInt32(dynamicTypeVersion));

					if(det == null)
					{
						// A named specialization that cannot be resolved is a hard error rather
						// than being silently skipped.
						throw new SpcfApplicationException("No dynamic entity type found for: " + dynamicTypeName + ", " + dynamicTypeModel + ", " + dynamicTypeVersion); 
					}

					// The specialization has to be set before the dynamic properties below, since
					// those properties belong to it.
					ExecuteSetter(entity, "setDynamicSpecialization", typeof(SpcfDynamicEntityType), det);
					
					SpcfList<SpcfPair<string, string>> dynprops = ret.DynamicProperties;

					// dynprops is not checked for null here, unlike custprops, so this depends on
					// DynamicProperties returning a list whenever a type name is present.
					for (int i = 0; i < dynprops.Size; i++)
					{
						SpcfPair<string, string> kp = dynprops.GetItem(i);
						
						string kpk = kp.KeyItem;
						string kpv_str = kp.ValueItem;
						
						object kpv = DeserializeObject(kpv_str, objectResolver);
						
						entity.SetDynamicProperty(kpk, kpv);
					}
				}
				
				SpcfList<SpcfPair<string, string>> custprops = ret.CustomProperties;
				
				if(custprops != null && custprops.Size > 0)
				{
					for (int i = 0; i < custprops.Size; i++)
					{
						SpcfPair<string, string> cp = custprops.GetItem(i);
						
						string cpk = cp.KeyItem;
						string cpv_str = cp.ValueItem;
						
						object cpv = DeserializeObject(cpv_str, objectResolver);
						
						entity.SetCustomField(cpk, cpv); 
					}
				}
			}
			catch(InvalidCastException)
			{

			}
		}
		
		/// <summary>
		/// After processing first implied message of a conversation (conversation does not enforce relationship between messages), many factories and relevant
		/// components (including system object holders and serializers and deserializers) are reset. This is always included and usefule for standalone REST services
		/// </summary>
		public override void Reset()
		{
			// Clearing the set lets objects seen in an earlier message be serialized again in the
			// next one.
			mIdSet.Clear();
		}
		
		/// <summary>
		/// Generic version that accepts no parameters
		/// </summary>
		public static T ExecuteDefaultConstructor<T>(Type classToConstruct)
		{
			SpcfParamValidator.CheckIsNotNull(classToConstruct, "classToConstruct");

			try
			{
				SpcfClass clsObj = SpcfClass.CreateInstance(classToConstruct);
						
				// Only a declared parameterless constructor is looked up. Any failure is converted
				// through InnermostPortableException.
				SpcfConstructor ctorObj = clsObj.GetDeclaredConstructor(new Type[] { });

				return (T)ctorObj.Invoke(new object[] { });
			}
			catch(Exception ex)
			{
				throw InnermostPortableException(ex);
			}
		}

		private static object ExecuteReturnMethodNonGeneric(object instanceToInvoke, string returnMethodToInvoke, Type[] parameters, object[] arguments)
		{
			SpcfParamValidator.CheckIsNotNull(instanceToInvoke, "instanceToInvoke");
			SpcfParamValidator.CheckIsNotNull(returnMethodToInvoke, "returnMethodToInvoke");
			SpcfParamValidator.CheckIsNotNull(parameters, "parameters");
			SpcfParamValidator.CheckIsNotNull(arguments, "arguments");
			
			try
			{
				SpcfClass clsObj = SpcfClass.CreateInstance(instanceToInvoke);
						
				// The true argument is passed on to the hierarchy lookup. Its meaning is defined
				// by SpcfClass.
				SpcfMethod mthObj = clsObj.GetMethodInHierarchy(returnMethodToInvoke, parameters, true);

				return mthObj.Invoke(instanceToInvoke, arguments);
			}
			catch(Exception ex)
			{
				throw InnermostPortableException(ex);
			}
		}

		public static T ExecuteGetter<T>(object instanceToInvoke, string getterToInvoke)
		{
			return (T)ExecuteReturnMethodNonGeneric(instanceToInvoke, getterToInvoke, new Type[] { }, new object[] { });
		}
	
		public static void ExecuteSetter(object instanceToInvoke, string setterToInvoke, Type parameter, object argument)
		{
			ExecuteVoidMethod(instanceToInvoke, setterToInvoke, new Type[] { parameter }, new object[] { argument });
		}

		public static void ExecuteSetter(Type classToInvoke, string setterToInvoke, Type parameter, object argument)
		{
			// This overload resolves to ExecuteVoidMethod(object, ...), so the Type instance
			// itself becomes the target of the reflective call.
			ExecuteVoidMethod(classToInvoke, setterToInvoke, new Type[] { parameter }, new object[] { argument });
		}
		
		public static void ExecuteVoidMethod(object instanceToInvoke, string voidMethodToInvoke, Type[] parameters, object[] arguments)
		{
			SpcfParamValidator.CheckIsNotNull(instanceToInvoke, "instanceToInvoke");
			SpcfParamValidator.CheckIsNotNull(parameters, "parameters");
			SpcfParamValidator.CheckIsNotNull(arguments, "arguments");
			
			try
			{
				SpcfClass clsObj = SpcfClass.CreateInstance(instanceToInvoke);
						
				SpcfMethod mthObj = clsObj.GetMethodInHierarchy(voidMethodToInvoke, parameters, true);

				mthObj.Invoke(instanceToInvoke, arguments);
			}
			catch(Exception ex)
			{
				throw InnermostPortableException(ex);
			}
		}
		
		public static T ExecuteReturnMethod<T>(object instanceToInvoke, string returnMethodToInvoke, Type[] parameters, object[] arguments)
		{
			return (T)ExecuteReturnMethodNonGeneric(instanceToInvoke, returnMethodToInvoke, parameters, arguments);
		}

		public static SpcfApplicationException InnermostPortableException(Exception outerException)
		{
			SpcfParamValidator.CheckIsNotNull(outerException, "outerException");
			
			Exception currentException = outerException;
			SpcfApplicationException tryCastApplicationException = null;
			bool finished = false;
			
			// The loop walks the whole InnerException chain. Where several links are
			// SpcfApplicationException, the deepest one wins. Links of any other type fail the
			// cast, and that failure is swallowed.
			while(!finished)
			{
				try
				{
					tryCastApplicationException = (SpcfApplicationException)currentException;
				}
				catch(Exception)
				{
				}

				if(currentException.InnerException == null)
				{
					finished = true;
					break;
				}
				else
				{
					currentException = currentException.InnerException;
				}			
			}
			
			if(tryCastApplicationException == null)
			{
				// When no link is an SpcfApplicationException, the innermost exception's text is
				// wrapped in a new SpcfApplicationException. The original stack is kept only as
				// text.
				return new SpcfApplicationException("Exception was not an SPCF runtime exception: "+currentException.ToString());
			}
			else
			{
				return tryCastApplicationException;
			}
		}
		
		static string BeginTag(string tagName, SpcfArrayList<SpcfPair<string,string>> attributes, string prefix, string uri)
		{
			SpcfStringBuilder sb = SpcfStringBuilder.CreateInstance();
			
			if(tagName != null && !tagName.Equals(""))
			{
				sb.Append(LessThan);
				
				if(prefix != null && !prefix.Equals(""))
				{
					sb.Append(prefix);
					sb.Append(Colon);
				}
				
				sb.Append(tagName);

				// The namespace declaration reuses prefix. With prefix "Spcf" and uri "Spcf", the
				// result is <Spcf:Name xmlns:Spcf="Spcf" ...>.
				if(uri != null && !uri.Equals(""))
				{
					sb.Append(Space);
					sb.Append(NamespaceAttributePrefix);
					sb.Append(prefix);
					sb.Append(Equal);
					sb.Append(Quote);
					sb.Append(uri);
					sb.Append(Quote);
				}
				
				if(attributes != null)
				{
					for(int i = 0; i < attributes.Size; i++)
					{
						SpcfPair<string, string> np = attributes.GetItem(i);
						
						sb.Append(Space);
						sb.Append(np.KeyItem);
						sb.Append(Equal);
						sb.Append(Quote);
						// Attribute values are written without escaping, so a value containing a
						// quote or "<" produces malformed markup.
						sb.Append(np.ValueItem);
						sb.Append(Quote);
					}
				}
				
				sb.Append(GreaterThan);
			}
			
			return sb.ToString();
		}
		
		static string EndTag(string tagName, string prefix)
		{
			SpcfStringBuilder sb = SpcfStringBuilder.CreateInstance();
			
			// An empty or null tag name yields "", mirroring BeginTag.
			if(tagName != null && !tagName.Equals(""))
			{
				sb.Append(LessThanSlash);
				
				if(prefix != null && !prefix.Equals(""))
				{
					sb.Append(prefix);
					sb.Append(Colon);
				}
				
				sb.Append(tagName);
				sb.Append(GreaterThan);
			}
			
			return sb.ToString();
		}
		
		string SerializeProperty(SpcfEntity entity, SpcfAbstractPropertyDefinition propDefn, ISpcfObjectResolver objectResolver)
		{
			// If either argument is null, the result is "". That counts as "no value" to the
			// callers, which then skip the property.
			SpcfStringBuilder builder = SpcfStringBuilder.CreateInstance();
			
			if(entity != null && propDefn != null)
			{
				object ent_prop = entity.GetProperty(propDefn);
					
				builder.Append(SerializeObject(ent_prop, objectResolver));
			}
			
			return builder.ToString();
		}

		string SerializeObject(object aObj, ISpcfObjectResolver objectResolver)
		{
			SpcfStringBuilder builder = SpcfStringBuilder.CreateInstance();
			
			if(aObj != null)
			{
				SpcfXmlBinder xbnd = SpcfXmlBinder.CreateInstance();
				SpcfXmlWriter writer = SpcfXmlWriter.CreateInstance(builder);

				// Setting DataInjector to this makes nested objects go through GetInjectedData as
				// well. That recursion is what mIdSet guards against.
				xbnd.DataInjector = this;
				xbnd.ObjectResolver = objectResolver;
				
				xbnd.Serialize(writer, aObj, null, SpcfXmlDefaultNamespaceResolver.CreateInstance(), false);
			}
			
			return builder.ToString();
		}
		
		object DeserializeObject(string xml, ISpcfObjectResolver objectResolver)
		{
			object retObj = null;
			// Null or empty XML returns null without invoking the binder.
			if(xml != null && !xml.Equals(""))
			{
				SpcfMemoryStream ms = new SpcfMemoryStream(SpcfStringUtil.GetBytes(xml));
				SpcfReader aReader = SpcfReader.CreateInstance(ms);
				SpcfXmlReader reader = SpcfXmlReader.CreateInstance(new SpcfXmlReaderSettings() , aReader);
				SpcfXmlBinder xbnd = SpcfXmlBinder.CreateInstance();

				xbnd.DataInjector = this;
				xbnd.ObjectResolver = objectResolver;
				
				retObj = xbnd.Deserialize(reader, null, SpcfXmlDefaultNamespaceResolver.CreateInstance());
			}
			
			return retObj;
		}
	}
}
