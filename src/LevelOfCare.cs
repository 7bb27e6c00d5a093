/*
 * Holds the fixed levels of care for each Medicaid provider type in a static two-level table that
 * init builds on first use. The table is keyed by provider type, then by level id, and each entry
 * is a LevelOfCare with that id and a display name. CCSP has two levels, SOURCE has six and
 * PrivateForProfitPrior has one. Find, LevelsFor and All each call init before reading the table.
 */
using System.Collections.Generic;
using System.Linq;

using Billing;
using TELBELIA.DomainModel.Billing;

public class LevelOfCare {

	public string Name {
        get { 
            return name_; 
        }
    }

    public int Id {
        get {
            return id_;
        }
    }

    /// <summary>
    /// Reads both keys directly, so a provider type or level id missing from the table raises
    /// KeyNotFoundException. SOURCE with level 3 returns the entry named "2F".
    /// </summary>
    public static LevelOfCare Find(MedicaidProvider mp, int level) {
        init();
        return all_[mp.ProviderType][level];
    }

    public static LevelOfCare[] LevelsFor(MedicaidProvider mp) {
        init();

        // A null provider, or a provider type with no levels, gives an empty array rather than an
        // error.
        if (mp == null)
            return new LevelOfCare[0];

        List<LevelOfCare> l = all_.ContainsKey(mp.ProviderType) ? all_[mp.ProviderType].Values.ToList<LevelOfCare>() : new List<LevelOfCare>();

        return l.ToArray();
    }



	public static Dictionary<MedicaidProviderType, Dictionary<int, LevelOfCare>> All {
        get {
            init();
            // Returns the shared table itself, so any change made through it affects every later
            // lookup.
            return all_;
        }
    }

    private const int CCSP1 = 1;
    private const int CCSP2 = 2;

    private const int SOURCE1 = 1;
    private const int SOURCE2C = 2;
    private const int SOURCE2F = 3;
    private const int SOURCE3 = 4;
    /// <summary>
    /// SOURCE ids do not follow name order: 1C and 1F take ids 5 and 6.
    /// </summary>
    private const int SOURCE1C = 5;
    private const int SOURCE1F = 6;

    private const int PRIVATE1 = 1;


    static void init() {
        if (all_ == null) {
            all_ = new Dictionary<MedicaidProviderType, Dictionary<int, LevelOfCare>>();
            all_[MedicaidProviderType.CCSP] = new Dictionary<int, LevelOfCare>();
            all_[MedicaidProviderType.CCSP][CCSP1] = new LevelOfCare(CCSP1, "1");
            all_[MedicaidProviderType.CCSP][CCSP2] = new LevelOfCare(CCSP2, "2");

            all_[MedicaidProviderType.SOURCE] = new Dictionary<int, LevelOfCare>();
            all_[MedicaidProviderType.SOURCE][SOURCE1] = new LevelOfCare(SOURCE1, "1");
            all_[MedicaidProviderType.SOURCE][SOURCE2C] = new LevelOfCare(SOURCE2C, "2C");
            all_[MedicaidProviderType.SOURCE][SOURCE2F] = new LevelOfCare(SOURCE2F, "2F");
            all_[MedicaidProviderType.SOURCE][SOURCE3] = new LevelOfCare(SOURCE3, "3");
            all_[MedicaidProviderType.SOURCE][SOURCE1C] = new LevelOfCare(SOURCE1C, "1C");
            all_[MedicaidProviderType.SOURCE][SOURCE1F] = new LevelOfCare(SOURCE1F, "1F");

            all_[MedicaidProviderType.PrivateForProfitPrior] = new Dictionary<int, LevelOfCare>();
            all_[MedicaidProviderType.PrivateForProfitPrior][PRIVATE1] = new LevelOfCare(PRIVATE1, "1");
        }
    }

    static Dictionary<MedicaidProviderType, Dictionary<int, LevelOfCare>> all_ = null;

    int id_ = 0;
    string name_ = "";
    public LevelOfCare(int id, string name) {
        name_ = name;
		id_ = id;
    }

}
