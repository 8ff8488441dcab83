/*
 * Converts model file entries in csproj and vbproj files from .xml to .xafml and marks them as
 * designer files. Four patterns find self-closing and paired EmbeddedResource items for
 * Model.DesignedDiffs files and Content items for Model files. The patcher renames the extension,
 * then InsertSubtype adds a Designer Subtype child.
 */
using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpdater {
    public class XAFModelFileExtensionsUpdater : RegExFileUpdater {
        // regexp strings
        protected override string[] GetRegExStrings() {
            string regEx1 = "<EmbeddedResource\\s*Include\\s*=\\s*\"Model.DesignedDiffs(_([a-zA-Z])+)*.xml\"\\s*/>";
            string regEx2 = "<EmbeddedResource\\s*Include\\s*=\\s*\"Model.DesignedDiffs(_([a-zA-Z])+)*.xml\"\\s*>[\\s\\S]*?</EmbeddedResource>";
            string regEx3 = "<Content\\s*Include\\s*=\"Model(_([a-zA-Z])+)*.xml\"\\s*>[\\s\\S]*?</Content>";
            string regEx4 = "<Content\\s*Include\\s*=\"Model(_([a-zA-Z])+)*.xml\"\\s*/>";
            return new string[4] {regEx1, regEx2, regEx3, regEx4};
        }

        /// <summary>
        /// A paired element gets the Subtype right after its opening tag. A self-closing one is
        /// reopened and closed with the Subtype inside, so &lt;Content Include="Model.xafml"/&gt;
        /// becomes &lt;Content
        /// Include="Model.xafml"&gt;&lt;Subtype&gt;Designer&lt;/Subtype&gt;&lt;/Content&gt;.
        /// </summary>
        private string InsertSubtype(string tagName, string text) {
            string temp = text;
            if (temp.EndsWith("</" + tagName + ">")) {
                temp = temp.Insert(temp.IndexOf('>') + 1, "<Subtype>Designer</Subtype>");
            }
            else {
                temp = temp.Replace("/>", ">");
                temp = temp + "<Subtype>Designer</Subtype></" + tagName + ">";
            }
            return temp;
        }

        // overridden class methods
        protected override string MatchPatcher(Match match) {
            string temp = match.Value.Replace(".xml", ".xafml");
            if (temp.StartsWith("<EmbeddedResource")) {
                temp = InsertSubtype("EmbeddedResource", temp);
            }
            else if (temp.StartsWith("<Content")) {
                temp = InsertSubtype("Content", temp);
            }
            return temp;
        }
        public override string[] ProcessedExtensions { get { return new String[] { "csproj", "vbproj" }; } }
    }
}
