/*
 * Parses an injected-data XML stream once, in the constructor, with a SAX-style handler, and
 * exposes what the handler collected through read-only properties. The handler tracks element
 * depth. On entering an ExtendedAttributes or Attribute element it starts capturing, and it
 * re-serializes each child subtree of that element into its own XML string. When a child closes,
 * its string is filed as an entity extension, a dynamic property (an Attribute under
 * SpecializedAttributes) or a custom property (any other Attribute); the last two are keyed by the
 * Attribute's Name. SpecializedAttributes also supplies the dynamic entity type, model and version
 * from its attributes.
 */
using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Primary.Xml;

namespace Intuit.Spc.Foundations.SubsystemSpecific.RestServices {

 /// <summary>
 /// Parse Injected Data.
 /// </summary>
 public class SpcfRestXmlInjectedData {

  /// <summary>
  /// Filled during construction; the public properties only delegate to it, so their values are
  /// fixed once the constructor returns.
  /// </summary>
  private SpcfRestXmlInjectedData.SpcfRestXmlInjectedDataHandler mSaxHandler;
  /// <summary>
  /// Constructor.
  /// </summary>
  public SpcfRestXmlInjectedData(SpcfStream xmlStream){
    SpcfReader reader = SpcfReader.CreateInstance(xmlStream);
    SpcfXmlReader xmlReader = SpcfXmlReader.CreateInstance();

    mSaxHandler = new SpcfRestXmlInjectedDataHandler();
    // The handler is attached before Parse so every callback reaches it; an exception from Parse
    // leaves the object unconstructed.
    xmlReader.Settings.ContentHandler = mSaxHandler;
    xmlReader.Parse(reader);
  }

  /// <summary>
  /// getEntityExtensions method
  /// </summary>
  public virtual SpcfList<String> EntityExtensions {
    get {
      // Returns the handler's own list, not a copy.
      return mSaxHandler.EntityExtensions;
    }
  }

  /// <summary>
  /// getDynamicEntityProperties method
  /// </summary>
  public virtual SpcfList<SpcfPair<String,String>> DynamicProperties {
    get {
      // Holds only the properties from the last SpecializedAttributes element seen, because each
      // such element starts a new list.
      return mSaxHandler.DynamicProperties;
    }
  }

  /// <summary>
  /// getCustomProperties method
  /// </summary>
  public virtual SpcfList<SpcfPair<String,String>> CustomProperties {
    get {
      // Holds only the properties collected after the last CustomizedAttributes element, which
      // starts a new list.
      return mSaxHandler.CustomProperties;
    }
  }

  /// <summary>
  /// getDynamicEntityType method
  /// </summary>
  public virtual String DynamicEntityType {
    get {
      // Null when no SpecializedAttributes element carried a DynamicEntityType attribute; with
      // several, the last one wins.
      return mSaxHandler.DynamicEntityType;
    }
  }

  /// <summary>
  /// getDynamicEntityTypeModel method
  /// </summary>
  public virtual String DynamicEntityTypeModel {
    get {
      return mSaxHandler.DynamicEntityTypeModel;
    }
  }

  /// <summary>
  /// getDynamicEntityTypeModelVersion method
  /// </summary>
  public virtual String DynamicEntityTypeModelVersion {
    get {
      return mSaxHandler.DynamicEntityTypeModelVersion;
    }
  }

  /// <summary>
  /// Receives parser callbacks in document order and keeps all parse state in its fields, so one
  /// instance serves one parse.
  /// </summary>
  internal class SpcfRestXmlInjectedDataHandler : ISpcfSaxHandler {

   /// <summary>
   /// Tag of the enclosing container and the one before it; only one level is remembered, and it is
   /// restored when a capture ends.
   /// </summary>
   private String mParentTag = null;
   private String mGrandParentTag = null;
   /// <summary>
   /// -1 means not capturing; otherwise it is the depth of the element being captured. Only one
   /// capture runs at a time, so matching elements nested inside a capture are copied as ordinary
   /// content.
   /// </summary>
   private int mParentLevel = -1;
   /// <summary>
   /// False here: the parser delivers text unescaped, so it is escaped again on its way into the
   /// captured XML.
   /// </summary>
   private bool mWriteRaw = false;
   /// <summary>
   /// Non-null only while a child of a captured element is being written.
   /// </summary>
   private SpcfStringBuilder mBuffer = null ;
   private SpcfXmlWriter mWriter = null;
   private SpcfArrayList<String> mEntityExtensions = null;
   private SpcfArrayList<SpcfPair<String,String>> mEntityDynamicProperties = null;
   private String mDynamicEntityType = null;
   private String mDynamicModelName = null;
   private String mDynamicModelVersion = null;
   private String mDynamicPropertyName = null;
   private SpcfArrayList<SpcfPair<String,String>> mEntityCustomProperties = null;
   private String mCustomPropertyName = null;
   /// <summary>
   /// Current element depth; the root element is depth 1 because the count starts at 0 and rises on
   /// each start tag.
   /// </summary>
   private int mLevel;

   internal SpcfRestXmlInjectedDataHandler(){
     mEntityExtensions = SpcfArrayList<object>.CreateInstance<String>();
     mEntityDynamicProperties = SpcfArrayList<object>.CreateInstance<SpcfPair<String,String>>();
     mEntityCustomProperties = SpcfArrayList<object>.CreateInstance<SpcfPair<String,String>>();
     mLevel = 0;
   }

   public virtual void StartDocument() {
   }

   public virtual void EndDocument() {
   }

   public virtual void StartElement(String uri, String name, String qName,
    SpcfList<SpcfXmlAttribute> attributes) {

     try {
       mLevel++;
       // ExtendedAttributes starts a capture wherever it appears, as long as no capture is
       // running.
       if (qName.Equals("Spcf:ExtendedAttributes") && mParentLevel == -1) {
         mParentLevel = mLevel;
         mGrandParentTag = mParentTag;
         mParentTag = qName;
         return;
       } else if (qName.Equals("Spcf:Attribute")
         && mParentTag != null
         && mParentTag.Equals("Spcf:SpecializedAttributes")
         && mParentLevel == -1) {
         mParentLevel = mLevel;
         mGrandParentTag = mParentTag;
         mParentTag = qName;
         mDynamicPropertyName = null;
         // The last Name attribute wins; a missing one throws, and the catch below turns that into
         // SpcfInvalidXmlException.
         if (attributes != null) {
           for (int i = 0; i < attributes.Size; i++) {
             SpcfXmlAttribute attrib = attributes.GetItem(i);
             if (attrib.Name.Equals("Name"))
               mDynamicPropertyName = attrib.Value;
           }
         }
         if (mDynamicPropertyName == null) {
           throw new SpcfApplicationException(
             "No property name defined for dyanmic property");
         }
         return;
       }

       // SpecializedAttributes is not captured itself. It records the dynamic entity descriptors,
       // resets the dynamic property list and becomes the parent tag its Attribute children are
       // checked against; control then falls through to the not-capturing return.
       if (qName.Equals("Spcf:SpecializedAttributes")
         && mParentLevel == -1) {
         if (attributes != null) {
           for (int i = 0; i < attributes.Size; i++) {
             SpcfXmlAttribute attrib = attributes.GetItem(i);
             if (attrib.Name
               .Equals("DynamicEntityType")) {
               mDynamicEntityType = attrib.Value;
             } else if (attrib.Name
               .Equals("DynamicEntityModel")) {
               mDynamicModelName = attrib.Value;
             } else if (attrib.Name
               .Equals("DynamicEntityVersion")) {
               mDynamicModelVersion = attrib.Value;
             }
           }

         }
         mEntityDynamicProperties = SpcfArrayList<object>.CreateInstance<SpcfPair<String,String>>();
         mGrandParentTag = mParentTag;
         mParentTag = qName;
       }

       // Any other Attribute, under CustomizedAttributes or elsewhere, is treated as a custom
       // property.
       if (qName.Equals("Spcf:Attribute") && mParentLevel == -1) {
         mParentLevel = mLevel;
         mGrandParentTag = mParentTag;
         mParentTag = qName;
         mCustomPropertyName = null;
         if (attributes != null) {
           for (int i = 0; i < attributes.Size; i++) {
             SpcfXmlAttribute attrib = attributes.GetItem(i);
             if (attrib.Name.Equals("Name"))
               mCustomPropertyName = attrib.Value;
           }
         }
         if (mCustomPropertyName == null) {
           throw new SpcfApplicationException(
             "No property name defined for custom property");
         }
         return;
       }

       // Matched by local name, unlike the other tags, so any prefix qualifies.
       if (name
         .Equals("CustomizedAttributes")
         && mParentLevel == -1) {
         mEntityCustomProperties = SpcfArrayList<object>.CreateInstance<SpcfPair<String,String>>();
         mGrandParentTag = mParentTag;
         mParentTag = qName;
       }
       if (mParentLevel == -1) {
         return;
       }
       // Each child of a captured element opens a new buffer, so each child subtree becomes one
       // XML document, filed when the child ends.
       if (mLevel == mParentLevel + 1) {
         mBuffer = SpcfFactory.Instance.CreateStringBuilder();
         mWriter = SpcfXmlWriter.CreateInstance(mBuffer);
         mWriter.WriteStartDocument();
       }

       String nsDefinition = "";
       // Without a namespace the element is written by its local name, and a prefixed qName counts
       // as malformed.
       if (uri.Length == 0) {
         if (!name.Equals(qName)){
           throw new SpcfApplicationException("qName != name");
         }
         mWriter.WriteStartElement(name);
       } else {
         String prefix = "";
         // The prefix is the qName text before the local name, minus the colon: qName "ns:item"
         // with name "item" gives position 3 and prefix "ns".
         int posOfChar = qName.LastIndexOf(name);
         if (posOfChar > 0) {
           prefix = qName.Substring(0, posOfChar - 1);
         }
         if (uri != null && !uri.Equals("") && prefix != null
           && !prefix.Equals("")) {
           // Remembered so that a plain attribute with exactly this name, which declares the same
           // prefix, is not written as well.
           nsDefinition = "xmlns:" + prefix;
         }
         mWriter.WriteStartElement(name, uri, prefix);
       }

       if (attributes != null) {
         for (int i = 0; i < attributes.Size; i++) {
           SpcfXmlAttribute attrib = attributes.GetItem(i);
           if (attrib.NamespaceUri.Length == 0) {
             if (!attrib.Name.Equals(attrib.QualifiedName)){
               throw new SpcfApplicationException("qName != name");
             }
             if (!attrib.Name.Equals(nsDefinition))
               mWriter.WriteAttributeString(attrib.Name,
                 attrib.Value);
           } else {
             // A namespaced attribute without a prefix is written by name only; otherwise its
             // prefix is derived as for the element.
             if (attrib.Name
               .Equals(attrib.QualifiedName)) {
               mWriter.WriteAttributeString(attrib.Name,
                 attrib.Value);
             } else {
               String attribPrefix = "";
               int posOfChar = attrib.QualifiedName
                 .LastIndexOf(attrib.Name);
               if (posOfChar > 0) {
                 attribPrefix = attrib.QualifiedName
                   .Substring(0, posOfChar - 1);
               }
               mWriter.WriteAttributeString(attrib.Name,
                 attrib.NamespaceUri, attribPrefix,
                 attrib.Value);
             }
           }
         }

       }
     } catch (Exception) {
       // Every failure in this callback, including the missing-name errors above, is reported as
       // this one exception type, and the original exception is not kept.
       throw new SpcfInvalidXmlException(
         "invalid xml for injected data");
     }
   }

   public virtual void EndElement(String uri, String name, String qName) {

     try {
     // Depth is decremented before the comparison, so closing a child of the captured element
     // brings mLevel back to mParentLevel, and closing the captured element itself goes below it.
     mLevel--;
     if (mParentLevel == -1) {
       return;
     }
     // The captured element's own end tag ends the capture; one without children files nothing.
     // The tag context before the capture is restored, so following sibling Attribute elements
     // still see SpecializedAttributes as their parent.
     if (mLevel < mParentLevel) {
       mParentLevel = -1;
       mParentTag = mGrandParentTag;
       mGrandParentTag = null;
       return;
     }
     // Still inside a child subtree, so only the element just ended is closed.
     mWriter.WriteEndElement();
     // A child's end tag closes its document. The buffer is then filed by tag: extension, dynamic
     // property, or custom property.
     if (mLevel == mParentLevel) {
       mWriter.WriteEndDocument();
       if(mParentTag.Equals("Spcf:ExtendedAttributes")){
         mEntityExtensions.Add(mBuffer.ToString());
       } else if(mParentTag.Equals("Spcf:Attribute") && mGrandParentTag != null 
          && mGrandParentTag.Equals("Spcf:SpecializedAttributes")){
         // Example under SpecializedAttributes: for <Spcf:Attribute
         // Name="p"><v>1</v></Spcf:Attribute>, the Attribute sits at depth 2 and <v> at 3 opens
         // the buffer. Then </v> drops the depth to 2, which files the pair (p, the buffer text
         // holding <v>1</v>).
         SpcfPair<String,String> item = new SpcfPair<String,String>();
         item.KeyItem = mDynamicPropertyName;
         item.ValueItem = mBuffer.ToString();
         mEntityDynamicProperties.Add(item);
       }else if(mParentTag.Equals("Spcf:Attribute")){
         SpcfPair<String,String> item = new SpcfPair<String,String>();
         item.KeyItem = mCustomPropertyName;
         item.ValueItem = mBuffer.ToString();
         mEntityCustomProperties.Add(item);
       }
       // Cleared so the next child of the same captured element starts a fresh document.
       mWriter = null;
       mBuffer = null;
     }
     } catch (Exception) {
       throw new SpcfInvalidXmlException(
         "invalid xml for injected data");
     }
   }

   public virtual void ElementValue(String val) {
     try {
     if (val != null) {
       if (mWriteRaw) {
         mWriter.WriteRaw(val);
       } else {
         mWriter.WriteString(val);
       }
     }
   } catch (Exception) {
     throw new SpcfInvalidXmlException(
       "invalid xml for injected data");
   }
   }

   /// <summary>
   /// Processing instructions are dropped, so they never appear in captured XML.
   /// </summary>
   public virtual void ProcessingInstruction(String target, String data) {
   }

   virtual internal SpcfList<String> EntityExtensions {
     get {
       return mEntityExtensions;
     }
   }

   virtual public String DynamicEntityType {
     get {
       return mDynamicEntityType;
     }
   }

   virtual public String DynamicEntityTypeModel {
     get {
       return mDynamicModelName;
     }
   }

   virtual public String DynamicEntityTypeModelVersion {
     get {
       return mDynamicModelVersion;
     }
   }

   /// <summary>
   /// Returns the live list, which is replaced whenever a SpecializedAttributes element starts.
   /// </summary>
   virtual public SpcfList<SpcfPair<String,String>> DynamicProperties {
     get {
       return mEntityDynamicProperties;
     }
   }

   virtual public SpcfList<SpcfPair<String,String>> CustomProperties {
     get {
       return mEntityCustomProperties;
     }
   }

  }
 }
}
