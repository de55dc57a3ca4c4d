/*
 * Describes one site by id, name and profile. The public fields and parameterless constructor are
 * what XmlSerializer uses to fill it; the properties only read them.
 */
namespace GarmeNo
{
    public class SolveTorSite
    {
        public string _id;
        public string _name;
        public string _profile;

        public SolveTorSite()
        {
        }

        public SolveTorSite(string id, string name, string profile)
        {
            _id = id;
            _name = name;
            _profile = profile;
        }

        public string Profile
        {
            get { return _profile; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Id
        {
            get { return _id; }
        }
    }
}
