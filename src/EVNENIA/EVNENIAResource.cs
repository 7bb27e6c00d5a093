using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace EVNENIA
{
    /// <summary>
    /// Scanned form images for the template documents, read from the Forms folder beside the
    /// program (blank placeholders until the scans are supplied).
    /// </summary>
    public static class EVNENIAResource
    {
        static readonly Dictionary<string, Image> images_ = new Dictionary<string, Image>();

        public static Image Authorization_for_release_of_information
        {
            get { return Load("Authorization_for_release_of_information"); }
        }

        public static Image SERVICE_AGREEMENT_FORM_PAGE1_V1
        {
            get { return Load("SERVICE_AGREEMENT_FORM_PAGE1_V1"); }
        }

        public static Image SERVICE_AGREEMENT_FORM_PAGE2_V1
        {
            get { return Load("SERVICE_AGREEMENT_FORM_PAGE2_V1"); }
        }

        static Image Load(string name)
        {
            Image image;
            if (!images_.TryGetValue(name, out image))
                images_[name] = image = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Forms", name + ".png"));
            return image;
        }
    }
}
