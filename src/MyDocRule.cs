/*
 * Checks, as a StyleCop analyzer for C# files, that the summary of each documented public or
 * internal property begins with a wording that names its accessors, followed by a colon.
 * AnalyzeDocument loads the include settings once, then walks the document with
 * CheckDocumentationForElement, which sends qualifying property headers to ParseHeader.
 * ParseHeader parses the header as XML through LoadHeaderIntoDocument, which reports invalid XML.
 * It then passes the parsed document to CheckPropertySummaryFormatting, which picks the expected
 * wording from the accessors and tests it with CompareTextWithColon.
 */
namespace WithSettingRule 
{
    using System;
    using System.Text.RegularExpressions;
    using System.Xml;
    using StyleCop;
    using StyleCop.CSharp;
    [SourceAnalyzer(typeof(CsParser))]
    public class MyDocRule: SourceAnalyzer
    {
        /// <summary>
        /// Expected wording when getter and setter both count as accessible. All three wordings are
        /// placed unescaped into a regular expression, so they must not contain regex
        /// metacharacters.
        /// </summary>
        private readonly string headerSummaryForGetAndSetAccessor = "可读写";

        private readonly string headerSummaryForGetAccessor = "只读";

        private readonly string headerSummaryForSetAccessor = "只写";

        private void ParseHeader(CsElement element, XmlHeader header, int lineNumber, bool partialElement)
        {
            // A null document means the header failed to parse and was already reported, so no
            // summary check follows.
            XmlDocument xmlDocument = this.LoadHeaderIntoDocument(element, header, lineNumber);
            if (xmlDocument != null && element.ElementType == ElementType.Property)
            {
                this.CheckPropertySummaryFormatting(element as Property, xmlDocument);
            }
        }
        /// <summary>
        /// 检查xml
        /// </summary>
        private XmlDocument LoadHeaderIntoDocument(CsElement element, XmlHeader header, int lineNumber)
        {
            XmlDocument xmlDoc = new XmlDocument();
            string xml;
            try
            {
                // Header text can hold several sibling tags such as summary and remarks, so it is
                // wrapped in one root element to form a well-formed document. The root/summary
                // query depends on this wrapper.
                xml = "<root>" + header.Text + "</root>";
                xmlDoc.LoadXml(xml);
            }
            catch (XmlException e)
            {
                // The parser's message is the violation argument. Returning null makes ParseHeader
                // skip the summary check.
                AddViolation(element, lineNumber, Rules.DocumentationMustContainValidXml, new object[]{e.Message});
                xmlDoc = null;
            }
            catch (Exception e)
            {
                AddViolation(element, lineNumber, Rules.DocumentationMustContainValidXml, new object[] { e.Message });
                xmlDoc = null;
            }
            return xmlDoc;
        }

        private void CheckPropertySummaryFormatting(Property property, XmlDocument doc)
        {
            // Only the first summary element is checked. A header with no summary passes.
            XmlNode node = doc.SelectSingleNode("root/summary");
            if (node != null)
            {
                // Leading whitespace and line breaks are dropped, so the wording must start the
                // summary's first text.
                string summary = node.InnerText.TrimStart();
                if (null != property.GetAccessor)
                {
                    // The getter-only wording is expected when there is no setter, or when the
                    // setter doesn't count as equally accessible. For example, a public property
                    // with an explicit private set needs the getter-only wording. A setter with
                    // the same access as the property, or one reported private without a private
                    // token, counts as read-write.
                    if (null == property.SetAccessor || 
                        (property.SetAccessor.AccessModifier == property.AccessModifier 
                            || (property.AccessModifier != AccessModifierType.Private 
                                && property.SetAccessor.AccessModifier == AccessModifierType.Private 
                                && property.SetAccessor.Declaration.ContainsModifier(CsTokenType.Private) == false)) == false)
                    {
                        var wording = headerSummaryForGetAccessor;
                        if (this.CompareTextWithColon(summary, wording) == false)
                        {
                            this.AddViolation(property, Rules.PropertySummaryDocumentationMustMatchAccessors, new object[]
                            {
                               wording
                            });
                        }
                    }
                    else
                    {
                        string wording = headerSummaryForGetAndSetAccessor;
                        if (this.CompareTextWithColon(summary, wording) == false)
                        {
                            this.AddViolation(property, Rules.PropertySummaryDocumentationMustMatchAccessors, new object[]
                            {
                                wording
                            });
                        }
                    }
                }
                else
                {
                    // A setter without a getter expects the write-only wording. A property with
                    // neither accessor gets no check.
                    if (null != property.SetAccessor)
                    {
                        var wording = headerSummaryForSetAccessor;
                        if (this.CompareTextWithColon(summary, wording) == false)
                        {
                            this.AddViolation(property, Rules.PropertySummaryDocumentationMustMatchAccessors, new object[]
                            {
                                wording
                            });
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Example: with the getter-only wording, a summary starting with that wording and then ':'
        /// or '：' matches. The wording with no colon after it, or preceded by other text, fails
        /// because of the ^ anchor.
        /// </summary>
        private bool CompareTextWithColon(string input, string pattern)
        {
            // Either an ASCII colon or a full-width colon is accepted after the wording, which
            // must stand at the start of the summary text.
            string pattern2 = "^" + pattern + "[:：]";
            return Regex.IsMatch(input, pattern2, RegexOptions.Singleline);
        }
        //文档是否正确
        private bool CheckDocumentationForElement(CsElement element, CsElement parentElement, WithSettingRule.MyDocRule.AnalyzerSettings settings)
        {
            bool result;
            //是否取消解析
            // Returning false stops the walk once the analysis has been cancelled.
            if (base.Cancel)
            {
                result = false;
            }
            else
            {
                //是否是自动生成的
                if (!element.Generated)
                {
                    //是否是解析项目设置的范围的修饰符的节点
                    // Only properties whose own access is public or internal, as enabled in
                    // settings, are checked. Private and protected properties are skipped.
                    // A property with no doc comment is skipped too.
                    if (element.Header != null && element.ElementType == ElementType.Property &&
                        (settings.IncludePublic && element.AccessModifier == AccessModifierType.Public ||
                        settings.IncludeInternal && element.AccessModifier == AccessModifierType.Internal))
                    {
                        ParseHeader(element, element.Header, element.LineNumber, false);
                    }
                }
                result = true;
            }
            return result;
        }

        public override void AnalyzeDocument(StyleCop.CodeDocument document)
        {
            StyleCop.Param.RequireNotNull(document, "document");
            // The cast depends on the CsParser binding above; a document of another type would
            // throw here.
            StyleCop.CSharp.CsDocument cSharpDocument = (StyleCop.CSharp.CsDocument)document;
            // A missing or generated root element skips the whole document.
            if (cSharpDocument.RootElement != null && !cSharpDocument.RootElement.Generated)
            {
                // Settings are read once per document and handed to every visitor call as the
                // walk's context.
                var analyzerSettings = this.LoadSettings(document);
                cSharpDocument.WalkDocument<WithSettingRule.MyDocRule.AnalyzerSettings>(new StyleCop.CSharp.CodeWalkerElementVisitor<WithSettingRule.MyDocRule.AnalyzerSettings>(this.CheckDocumentationForElement), analyzerSettings);
            }
        }

        /// <summary>
        /// 加载设置
        /// </summary>
        /// <remarks>
        /// Sets the default values for each setting, then attempt to load the 
        /// settings from the document.  If the setting doesn't exist, then the 
        /// default value is used.
        /// </remarks>
        /// <param name="document">The document to load the settings from.</param>
        /// <returns>Returns the settings for the document.</returns>
        private AnalyzerSettings LoadSettings(CodeDocument document)
        {
            // default(AnalyzerSettings) leaves both flags false. They are set true so that,
            // without these settings, both public and internal properties are checked.
            AnalyzerSettings result = default(AnalyzerSettings);
            result.IncludeInternal =  true;
            result.IncludePublic = true;
            //判断是否存在
            if (document.Settings != null)
            {
                // A value that isn't a BooleanProperty becomes null through the as cast and keeps
                // the default.
                BooleanProperty booleanProperty = document.Settings.GetAddInSetting(this, "IncludePublic") as BooleanProperty;
                if (booleanProperty != null)
                {
                    result.IncludePublic = booleanProperty.Value;
                }
                booleanProperty = (document.Settings.GetAddInSetting(this, "IncludeInternal") as BooleanProperty);
                if (booleanProperty != null)
                {
                    result.IncludeInternal = booleanProperty.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// 解析用到的项目配置
        /// </summary>
        private struct AnalyzerSettings
        {
            /// <summary>
            /// Compared in CheckDocumentationForElement with the property's own access modifier. A
            /// property matching no enabled flag is not checked.
            /// </summary>
            public bool IncludePublic;
            public bool IncludeInternal;
        }
    }
}
