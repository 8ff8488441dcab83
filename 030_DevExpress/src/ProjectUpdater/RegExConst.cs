/*
 * Holds the regular-expression patterns the updaters use to find assembly names in project,
 * resource, page and config text. Most capture the name in a group called AssemblyName, which the
 * shared reference patcher reads. The prerequisite patterns contain a {0} placeholder and must be
 * filled in with string.Format before use.
 */
using System;

namespace DevExpress.ProjectUpdater {
    public class RegExConst {
        /// <summary>
        /// Skips any run of simple child elements of the form &lt;Tag&gt;text&lt;/Tag&gt; with
        /// whitespace between them, so other properties may sit around the one being matched. A
        /// child that contains nested elements stops the match.
        /// </summary>
        public const string RegExNestedProps8x = @"((\s*<\w+>[^<>]*</\w+>)*\s*)";
        public const string RegExReference7xAssemblyName = @"<Reference\s+Name\s*=\s*""[^""]+""\s+AssemblyName\s*=\s*""(?<AssemblyName>[^""]+)""[^<>]*>";
        /// <summary>
        /// Matches both a self-closing Reference and one whose body holds only simple child
        /// elements, so the whole element, HintPath child included, reaches the patcher.
        /// </summary>
        public const string RegExReference8xAssemblyName = @"<Reference\s+Include=""(?<AssemblyName>[^""]+)""[^<>]*((/>)|(>" + RegExNestedProps8x + @"</Reference>))";
        public const string RegExClickOnceAssemblyName = @"<\s*PublishFile\s+Include\s*=\s*""(?<AssemblyName>[^""]+)""\s*>";
        public const string RegExReferenceHint7x = @"HintPath\s*=\s*""[^""]*""";
        public const string RegExReferenceHint8x = @"<HintPath>[^<>]*</HintPath>";
        /// <summary>
        /// The two library patterns differ only in whether OutputType comes before or after
        /// AssemblyName, so both are listed to find either order. Only a group whose OutputType is
        /// Library matches.
        /// </summary>
        public const string RegExLibraryAssemblyName8x1 = "<PropertyGroup>" + RegExNestedProps8x + "<OutputType>Library</OutputType>" + RegExNestedProps8x +
            "<AssemblyName>(?<AssemblyName>[^<>]+)</AssemblyName>" + RegExNestedProps8x + "</PropertyGroup>";
        public const string RegExLibraryAssemblyName8x2 = "<PropertyGroup>" + RegExNestedProps8x + "<AssemblyName>(?<AssemblyName>[^<>]+)</AssemblyName>" + RegExNestedProps8x +
            "<OutputType>Library</OutputType>" + RegExNestedProps8x + "</PropertyGroup>";
        public const string RegExLibraryAssemblyName7x1 = @"<Settings(\s+\w+\s*=\s*""[^""]*"")*\s+OutputType\s*=\s*""Library""(\s+\w+\s*=\s*""[^""]*"")*\s+AssemblyName\s*=\s*""(?<AssemblyName>[^""]+)""(\s+\w+\s*=\s*""[^""]*"")*\s*>";
        public const string RegExLibraryAssemblyName7x2 = @"<Settings(\s+\w+\s*=\s*""[^""]*"")*\s+AssemblyName\s*=\s*""(?<AssemblyName>[^""]+)""(\s+\w+\s*=\s*""[^""]*"")*\s+OutputType\s*=\s*""Library""(\s+\w+\s*=\s*""[^""]*"")*\s*>";
        public const string RegExResourceFile = @"<File\s*RelPath\s*=\s*""(?<ResourceFile>[^""]+)""";
        public const string RegExLinkFile = @"Link\s*=\s*""(?<LinkFile>[^""]+)""";
        public const string RegExResourceFile2005 = @"<EmbeddedResource\s*Include\s*=\s*""(?<ResourceFile>[^""]*)""";
        /// <summary>
        /// Captures Class, AssemblyName and an optional Version from a type string in a value
        /// element. The trailing .* lets further parts such as culture or token come before the
        /// closing tag.
        /// </summary>
        public const string RegExResourceAssembly = @"<value>(?<Class>\S+),\s*(?<AssemblyName>[\w\-\.]+)(,\s*Version\s*=\s*(?<Version>[\w\.]+))*.*</value>";
        public const string RegExResourceAssemblyEx = @"<data\s+name\s*=\s*""\S+""\s*type\s*=\s*""(?<Class>\S+),\s*(?<AssemblyName>[\w\-\.]+)(,\s*Version\s*=\s*(?<Version>[\w\.]+))*.*"">";
        public const string RegExResourceAssemblyAlias = @"<\s*assembly\s+alias\s*=\s*""(?<AssemblyName2>[^""]+)""\s*Name\s*=\s*""(?<AssemblyName>[^""]+)""[^>]*/\s*>";
        public const string RegExAnyProjectFile = @"(<Compile\s*Include\s*=\s*""(?<File>[^""]*)"")|(<File\s*RelPath\s*=\s*""(?<File>[^""]*)"")";
        public const string RegExASPX2002 = @"<%@\s*Register([^"">]|(""[^""]*""))+Assembly=""(?<AssemblyName>[^""]+)""[^%]*\s*(%>){1}";
        public const string RegExWebConfig2005 = @"<add[^>]+assembly=""(?<AssemblyName>[^""]+)""[^>]*>";
        public const string RegExWebConfig2005typeForHttpHandler = @"<add[^>]+type=""DevExpress[^,""]+,\s*(?<AssemblyName>[^""]+)""[^>]*>";
        /// <summary>
        /// Requires exactly one digit on each side of the dot after the letter v.
        /// </summary>
        public const string VersionRegEx = @"v\d\.\d";
        /// <summary>
        /// The {0} placeholder takes an assembly name. The optional comma group lets version,
        /// culture and token parts follow it.
        /// </summary>
        public const string RegExPreRequisiteReference_2002 = @"<Reference\s[^>]*AssemblyName\s*=\s*""{0}(,[^""]+)?""[^>]*/>";
        public const string RegExPreRequisiteReference_2005_s = @"<Reference\s[^>]*Include\s*=\s*""{0}(,[^""]+)?""[^>]*/>";
        public const string RegExPreRequisiteReference_2005_l = @"<Reference\s[^>]*Include\s*=\s*""{0}(,[^""]+)?""\s*>.*?</Reference>";
        public const string RegExWebConfigPreRequisiteReference = @"<add[^>]+assembly=""{0}(,[^""]+)?""[^>]*>";
    }
}
