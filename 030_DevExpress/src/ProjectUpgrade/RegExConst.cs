/*
 * Holds regular expression patterns, as constants, for finding assembly references, versions,
 * public key tokens, encodings and file entries in project files, resources, ASP.NET pages,
 * web.config and XAML. Named groups such as AssemblyName, KeyToken, Version and Encoding hold the
 * captured parts. The patterns that contain {0} are string.Format templates that take an assembly
 * name. Some patterns come as a part 1 and part 2 so that a name can be placed between them.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace DevExpress.ProjectUpgrade {
	public class RegExConst {
		/// <summary>
		/// Matches an opening tag that declares an xmlns: prefix and captures the tag name. The
		/// lazy .*? stops at the first &gt; after the declaration.
		/// </summary>
		public const string RegExPatchXmlnsAttributes = "<(?<TagName>\\w+)\\s+[^>]*xmlns:.*?>";
		/// <summary>
		/// Captures the token that follows ", PublicKeyToken=" in an assembly's full name.
		/// </summary>
		public const string RegExNeedsPatchPublicKeyToken = @",\s*PublicKeyToken\s*=\s*(?<KeyToken>[\w]+)";
		public const string RegExUpgradeVersionAndToken = @",\s*Version\s*=\s*[\w\.]+";
		/// <summary>
		/// Captures the charset value from an HTML meta content attribute, for example utf-8.
		/// </summary>
		public const string RegExEncodingXHtml = "<meta[^>]+\\s+content\\s*=\\s*\"[^\"]+charset\\s*=\\s*(?<Encoding>[\\w\\-]+)[^>]+\\s*>";
		public const string RegExEncodingXml = "<?xml\\s+version\\s*=\\s*\"1\\.0\"\\s+encoding\\s*=\\s*\"(?<Encoding>[\\w\\-]+)\"\\s*\\?>";

		/// <summary>
		/// Matches any run of simple child elements with plain text content, plus the whitespace
		/// around them. This lets the patterns below skip sibling properties.
		/// </summary>
		public const string RegExNestedProps8x = @"((\s*<\w+>[^<>]*</\w+>)*\s*)";
		/// <summary>
		/// Older project format, where Name and AssemblyName are attributes. The next pattern
		/// covers the Include form, either self-closing or with nested child elements.
		/// </summary>
		public const string RegExReference7xAssemblyName = @"<Reference\s+Name\s*=\s*""[^""]+""\s+AssemblyName\s*=\s*""(?<AssemblyName>[^""]+)""[^<>]*>";
		public const string RegExReference8xAssemblyName = "<Reference\\s+Include=\"(?<AssemblyName>[^\"]+)\"[^<>]*((/>)|(>(" + RegExNestedProps8x + @")</Reference>))";
		public const string RegExClickOnceAssemblyName = "<\\s*PublishFile\\s+Include\\s*=\\s*\"(?<AssemblyName>[^\"]+)\"\\s*>";

		public const string RegExReferenceHint7x = @"HintPath\s*=\s*""[^""]*""";
		/// <summary>
		/// HintPath appears as an attribute in the older format and as an element in the newer one.
		/// </summary>
		public const string RegExReferenceHint8x = @"<HintPath>[^<>]*</HintPath>";

		/// <summary>
		/// Each pair has two variants, one with OutputType before AssemblyName and one with it
		/// after, because one pattern fixes the order of its parts.
		/// </summary>
		public const string RegExLibraryAssemblyName8x1 = @"<PropertyGroup>" + RegExNestedProps8x + @"<OutputType>Library</OutputType>" + RegExNestedProps8x + @"<AssemblyName>(?<AssemblyName>[^<>]+)</AssemblyName>" + RegExNestedProps8x + @"</PropertyGroup>";
		public const string RegExLibraryAssemblyName8x2 = @"<PropertyGroup>" + RegExNestedProps8x + @"<AssemblyName>(?<AssemblyName>[^<>]+)</AssemblyName>" + RegExNestedProps8x + @"<OutputType>Library</OutputType>" + RegExNestedProps8x + @"</PropertyGroup>";
		/// <summary>
		/// Attribute form: a Settings tag whose attributes include OutputType="Library" and
		/// AssemblyName, in any surrounding attributes.
		/// </summary>
		public const string RegExLibraryAssemblyName7x1 = @"<Settings(\s+\w+\s*=\s*""[^""]*"")*\s+OutputType\s*=\s*""Library""(\s+\w+\s*=\s*""[^""]*"")*\s+AssemblyName\s*=\s*""(?<AssemblyName>[^""]+)""(\s+\w+\s*=\s*""[^""]*"")*\s*>";
		public const string RegExLibraryAssemblyName7x2 = @"<Settings(\s+\w+\s*=\s*""[^""]*"")*\s+AssemblyName\s*=\s*""(?<AssemblyName>[^""]+)""(\s+\w+\s*=\s*""[^""]*"")*\s+OutputType\s*=\s*""Library""(\s+\w+\s*=\s*""[^""]*"")*\s*>";

		
		public const string RegExResourceFile = "<File\\s*RelPath\\s*=\\s*\"(?<ResourceFile>[^\"]+)\"";
		public const string RegExLinkFile = "Link\\s*=\\s*\"(?<LinkFile>[^\"]+)\"";
		public const string RegExResourceFile2005 = "<EmbeddedResource\\s*Include\\s*=\\s*\"(?<ResourceFile>[^\"]*)\"";
		
		/// <summary>
		/// Captures the type name and assembly name from "Class, Assembly, Version=...". The
		/// Version group is optional and .* takes whatever follows.
		/// </summary>
		public const string RegExResourceAssembly = "<value>(?<Class>\\S+),\\s*(?<AssemblyName>[\\w\\-\\.]+)(,\\s*Version\\s*=\\s*(?<Version>[\\w\\.]+))*.*</value>";
		public const string RegExResourceAssemblyXml = "(?<Class>\\S+),\\s*(?<AssemblyName>[\\w\\-\\.]+)(,\\s*Version\\s*=\\s*(?<Version>[\\w\\.]+))*.*";
		public const string RegExResourceAssemblyEx = "<data\\s+name\\s*=\\s*\"\\S+\"\\s*type\\s*=\\s*\"(?<Class>\\S+),\\s*(?<AssemblyName>[\\w\\-\\.]+)(,\\s*Version\\s*=\\s*(?<Version>[\\w\\.]+))*.*\">";
		/// <summary>
		/// Narrower than RegExResourceAssemblyXml: Class and AssemblyName accept only dots and word
		/// characters.
		/// </summary>
		public const string RegExResourceAssemblyExXml = @"(?<Class>[.\w]+),\s*(?<AssemblyName>[.\w]+)(,\s*Version\s*=\s*(?<Version>[\w\.]+))*.*";
		/// <summary>
		/// Captures both the alias, as AssemblyName2, and the Name attribute of an assembly alias
		/// element.
		/// </summary>
		public const string RegExResourceAssemblyAlias = "<\\s*assembly\\s+alias\\s*=\\s*\"(?<AssemblyName2>[^\"]+)\"\\s*Name\\s*=\\s*\"(?<AssemblyName>[^\"]+)\"[^>]*/\\s*>";

		/// <summary>
		/// Both alternatives capture into the same File group, so the path comes from File whether
		/// the entry is Compile Include or File RelPath.
		/// </summary>
		public const string RegExAnyProjectFile = "(<Compile\\s*Include\\s*=\\s*\"(?<File>[^\"]*)\")|(<File\\s*RelPath\\s*=\\s*\"(?<File>[^\"]*)\")";

		/// <summary>
		/// Matches a Register directive up to its %&gt;. Quoted values inside it may contain &gt;,
		/// and the Assembly value is captured.
		/// </summary>
		public const string RegExASPX2002 = "<%@\\s*Register([^\">]|(\"[^\"]*\"))+Assembly=\"(?<AssemblyName>[^\"]+)\"[^%]*\\s*(%>){1}";
		public const string RegExWebConfig2005 = "<add[^>]+assembly=\"(?<AssemblyName>[^\"]+)\"[^>]*>";
		/// <summary>
		/// Captures the assembly part of a type attribute whose type name begins with a fixed
		/// namespace prefix.
		/// </summary>
		public const string RegExWebConfig2005typeForHttpHandler = "<add[^>]+type=\"DevExpress[^,\"]+,\\s*(?<AssemblyName>[^\"]+)\"[^>]*>";
		/// <summary>
		/// Matches the rest of an opening tag through a Controls block, up to the start of the next
		/// closing tag.
		/// </summary>
		public const string RegExWebControlEleminator = @"[^>]*>\s*<Controls>.*?</Controls>.*?</";
		/// <summary>
		/// Matches a v, a digit, a dot and a digit, as in v7.2.
		/// </summary>
		public const string VersionRegEx = @"v\d\.\d";

		/// <summary>
		/// With ^ and $ anchors these patterns test a whole value. For example,
		/// clr-namespace:My.Ns;assembly=My.Lib captures My.Lib, and /My.Lib;component/x.xaml
		/// captures My.Lib.
		/// </summary>
		public const string RegExXamlAssembly = @"^clr-namespace:[^;""]+;assembly\s*=\s*(?<AssemblyName>[^;""]+)$";
		public const string RegExSourceAssemblyXaml = @"^/(?<AssemblyName>[^;""]+);";
		public const string RegExResourceDictionnarySourceAssemblyXml = @"^\s*""?/(?<AssemblyName>[^;""]+);";

		/// <summary>
		/// {0} takes an assembly name. The optional (,[^"]+)? also accepts a full name with version
		/// and token. The _s form matches a self-closing Reference, and the _l form matches a
		/// Reference with a body.
		/// </summary>
		public const string RegExPreRequisiteReference_2002 = "\\s*<Reference\\s[^>]*AssemblyName\\s*=\\s*\"{0}(,[^\"]+)?\"[^>]*/>";
		public const string RegExPreRequisiteReference_2005_s = "\\s*<Reference\\s[^>]*Include\\s*=\\s*\"{0}(,[^\"]+)?\"[^>]*/>";
		public const string RegExPreRequisiteReference_2005_l = @"\s*<Reference\s[^>]*Include\s*=\s*"""+"{0}(,[^\"]+)?\"\\s*>.*?</Reference>";
		public const string RegExWebConfigPreRequisiteReference = @"\s*<add[^>]+assembly\s*=\s*""{0}(,[^""]+)?""[^>]*>";

		/// <summary>
		/// {0} is placed inside the directive, so the directive matches only if the inserted text
		/// occurs before its closing &gt;.
		/// </summary>
		public const string RegExASPxClassesAsPrerequisiteToASPxTabControl = @"<%@\s*Register\s+assembly\s*=\s*""DevExpress\.Web\.[^""]*""[^>]*{0}[^>]*>";

		/// <summary>
		/// The assembly name goes between part 1 and part 2. Part 2 then requires a fixed charting
		/// namespace and the dxchartsui tag prefix.
		/// </summary>
		public const string RegExWebChartsRegisteredNamespacesPatcher1 = @"<%@\s+Register\s+Assembly=""";
		public const string RegExWebChartsRegisteredNamespacesPatcher2 = @"(,[^""]+)?""\s*Namespace=""DevExpress.XtraCharts""\s*TagPrefix=""dxchartsui""\s*%>";

		/// <summary>
		/// Same split as the pair above, but part 2 accepts any attributes up to %&gt;.
		/// </summary>
		public const string RegExWebRegisteredClassesFromOneAssemblyToAnotherMover1 = @"<%@\s+Register\s+Assembly=""";
		public const string RegExWebRegisteredClassesFromOneAssemblyToAnotherMover2 = @"(,[^""]+)?""[^>]*%>";

		public const string MeaninglessConst = "";
	}
}
