namespace DevExpress.ProjectUpgrade {
    using System;
    using System.Text.RegularExpressions;

    public class XAFModelFileExtensionsUpdater : RegExFileUpdater {
        /// <summary>
        /// Four patterns cover EmbeddedResource items named Model.DesignedDiffs*.xml and Content
        /// items named Model*.xml, each in a self-closing and a bodied form.
        /// </summary>
        protected override string[] GetRegExStrings() {
            string resourceRegEx =
                @"<EmbeddedResource\s*" +
                @"Include\s*=\s*""Model.DesignedDiffs(_([a-zA-Z])+)*.xml""\s*/>";
            string resourceWithContentsRegEx =
                @"<EmbeddedResource\s*" +
                @"Include\s*=\s*""Model.DesignedDiffs(_([a-zA-Z])+)*.xml""\s*>" +
                @"[\s\S]*?" +
                @"</EmbeddedResource>";
            string contentWithContentsRegEx =
                @"<Content\s*" +
                @"Include\s*=""Model(_([a-zA-Z])+)*.xml""\s*>" +
                @"[\s\S]*?" +
                @"</Content>";
            string contentRegEx =
                @"<Content\s*" +
                @"Include\s*=""Model(_([a-zA-Z])+)*.xml""\s*/>";
            return new string[] { resourceRegEx, resourceWithContentsRegEx, contentWithContentsRegEx, contentRegEx };
        }
        /// <summary>
        /// For a bodied element, the Subtype child goes right after the first '&gt;', which ends
        /// the opening tag. For a self-closing one, the tag is reopened and the child plus a
        /// closing tag are appended. For example, Content Include="Model_de.xafml" /&gt; becomes
        /// Content Include="Model_de.xafml" &gt;, followed by the Subtype child and the closing
        /// Content tag.
        /// </summary>
        private string InsertSubtype(string tagName, string text) {
            string result = text;
            if(result.EndsWith("</" + tagName + ">")) {
                result = result.Insert(result.IndexOf('>') + 1, "<Subtype>Designer</Subtype>");
            } else {
                result = result.Replace("/>", ">");
                result = result + "<Subtype>Designer</Subtype></" + tagName + ">";
            }
            return result;
        }
        protected override string MatchPatcher(Match match) {
            // Every ".xml" in the match is renamed, including any in the body of a bodied element.
            string result = match.Value.Replace(".xml", ".xafml");
            // The opening tag name decides which closing tag InsertSubtype looks for and writes.
            if(result.StartsWith("<EmbeddedResource")) {
                result = InsertSubtype("EmbeddedResource", result);
            } else if(result.StartsWith("<Content")) {
                result = InsertSubtype("Content", result);
            }
            return result;
        }
        public override string[] ProcessedExtensions {
            get { return new string[] { "csproj", "vbproj" }; }
        }
    }
}
