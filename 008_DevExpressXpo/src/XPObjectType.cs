/*
 * Persistent record that names a persisted class by assembly name and type name under an integer
 * key. TypeClassInfo resolves that pair through the dictionary given at construction and caches
 * the result. IsValidType, SystemType and GetClassInfo all build on that lookup, and FieldsClass
 * supplies criteria operands for the record's members.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Exceptions;
namespace DevExpress.Xpo {
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using DevExpress.Xpo.Helpers;
    using DevExpress.Xpo.Generators;
    using DevExpress.Utils;

    [Persistent]
    [MemberDesignTimeVisibility(false)]
    public sealed class XPObjectType : IXPOServiceClass {
        public const string ObjectTypePropertyName = "ObjectType";
        /// <summary>
        /// Starts at -1; Key(true) marks it as a key generated automatically.
        /// </summary>
        [Persistent("OID"), Key(true)]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Legacy")]
        public int Oid = -1;
        readonly XPDictionary dictionary;
        Type systemType;
        /// <summary>
        /// A unique index, so a type name appears in at most one record; both name columns are
        /// limited to 254 characters.
        /// </summary>
        [Indexed(Unique = true), Size(254)]
        public string TypeName {
            get { return typeName; }
            set {
                typeName = value;
            }
        }
        string typeName;
        [Size(254)]
        public string AssemblyName {
            get { return assemblyName; }
            set {
                assemblyName = value;
            }
        }
        string assemblyName;
        [Browsable(false)]
        public bool IsValidType {
            // Valid only when the names resolve to a class and that class is persistent.
            get { return TypeClassInfo != null && TypeClassInfo.IsPersistent; }
        }
        [Browsable(false)]
        public Type SystemType {
            get {
                // Resolved from TypeClassInfo on first access and kept afterwards.
                if(systemType == null) {
                    systemType = TypeClassInfo.ClassType;
                }
                return systemType;
            }
        }
        XPClassInfo classInfo;
        [Browsable(false)]
        public XPClassInfo TypeClassInfo {
            get {
                // A null result is not cached, so an unresolved pair is queried again on each
                // access.
                if(classInfo == null) {
                    classInfo = dictionary.QueryClassInfo(AssemblyName, TypeName);
                }
                return classInfo;
            }
        }
        public XPClassInfo GetClassInfo() {
            // Throws CannotLoadInvalidTypeException with the type name when IsValidType is false.
            if(!IsValidType) throw new CannotLoadInvalidTypeException(TypeName);
            return TypeClassInfo;
        }
        /// <summary>
        /// Starts with empty assembly and type names and keeps the session's dictionary for later
        /// lookups.
        /// </summary>
        public XPObjectType(Session session)
            : this(session.Dictionary, string.Empty, string.Empty) {
        }
        public XPObjectType(Session session, string assemblyName, string typeName) : this(session.Dictionary, assemblyName, typeName) {
        }
        public XPObjectType(XPDictionary dictionary, string assemblyName, string typeName) {
            this.dictionary = dictionary;
            this.assemblyName = assemblyName;
            this.typeName = typeName;
        }
        public static FieldsClass Fields { get { return new FieldsClass(); } }
        /// <summary>
        /// Builds OperandProperty criteria for Oid, TypeName and AssemblyName, with each name
        /// passed through GetNestedName.
        /// </summary>
        public class FieldsClass : FieldsClassBase {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
            public OperandProperty Oid { get { return new OperandProperty(GetNestedName("Oid")); } }
            public OperandProperty TypeName { get { return new OperandProperty(GetNestedName("TypeName")); } }
            public OperandProperty AssemblyName { get { return new OperandProperty(GetNestedName("AssemblyName")); } }
        }
    }
}
