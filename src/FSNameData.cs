/*
 * Holds one naming-rule row that MatchFSNameManager reads: the family key with its prefix and
 * suffix.
 */
namespace UserFamilyAssembly
{
    public class FSNameData
    {
        public string SpecificType { get; set; }

        public string FamilyName { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public string Example { get; set; }
    }
}
