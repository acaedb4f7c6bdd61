/*
 * Loads the table relationships from an XML resource embedded in the executing assembly.
 * InitRelationships reads the resource text through GetResource, checks the root element and
 * yields one Relationship per child element, taking each property from an attribute named by the
 * constants at the end of the class. Being an iterator, it reads nothing until enumerated, and it
 * reads the resource again on each new enumeration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Sync.JALTALOR.Merge
{
    class Relationship
    {
        public string Name { get; set; }
        public string ParentTableName { get; set; }
        public string ParentTableKeyFieldName { get; set; }
        public string ChildTableName { get; set; }
        public string ChildTableKeyFieldName { get; set; }
    }

    class RelationshipProvider
    {
        public static IEnumerable<Relationship> InitRelationships()
        {
            const string relationshipsResourceName = "Sync.JALTALOR.Relationships.xml";

            string relationshipsResource = GetResource(relationshipsResourceName);
            // A missing resource gives an empty sequence, not an error.
            if (relationshipsResource == null)
                yield break;

            XDocument relationshipsDocument = XDocument.Parse(relationshipsResource);
            // Names compare with no namespace, so a root in an XML namespace also fails this
            // check.
            if (relationshipsDocument.Root == null 
                || relationshipsDocument.Root.Name != RelationshipsElement)
            {
                throw new Exception("Wrong or missing relationship configuration");
            }

            foreach (var relationship in relationshipsDocument.Root.Elements(RelationshipElement))
            {
                // A missing attribute makes Attribute return null and the Value call throw
                // NullReferenceException, ending the enumeration.
                yield return new Relationship
                {
                    Name = relationship.Attribute(NameAttribute).Value,
                    ParentTableKeyFieldName = relationship.Attribute(ParentKeyAttribute).Value,
                    ParentTableName = relationship.Attribute(ParentTableAttribute).Value,
                    ChildTableKeyFieldName = relationship.Attribute(ChildKeyAttribute).Value,
                    ChildTableName = relationship.Attribute(ChildTableAttribute).Value,
                };
            }
        }

        private static string GetResource(string resourceName)
        {
            using (Stream relationshipsStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                // GetManifestResourceStream returns null when no resource has this name; the using
                // blocks dispose both streams.
                if (relationshipsStream == null)
                    return null;

                using (StreamReader reader = new StreamReader(relationshipsStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private const string RelationshipsElement = "Relationships";
        private const string RelationshipElement = "Relationship";
        private const string NameAttribute = "name";
        private const string ParentKeyAttribute = "parent";
        private const string ParentTableAttribute = "parentkey";
        private const string ChildKeyAttribute = "child";
        private const string ChildTableAttribute = "childkey";
    }
}
