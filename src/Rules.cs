/*
 * Names the two violations MyDocRule reports: a summary wording that doesn't match the accessors,
 * and doc XML that won't parse.
 */
namespace WithSettingRule
{
    public enum Rules
    {
        PropertySummaryDocumentationMustMatchAccessors,
        
        DocumentationMustContainValidXml
    }
}
