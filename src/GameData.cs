/*
 * Builds the game's static catalog: four upgrade arrays and an achievement table stored on a
 * serializable GameData object. The parameterless Init extension fills every array from hardcoded
 * lists scaled by the K_, M_ and B_ multipliers, and creates each achievement through
 * NewAchievement. The Init overload that takes a resource path instead reads a tab-separated text
 * asset and rebuilds only the passive, bill and safe arrays, sorting each row by its id prefix;
 * payUpgrades and achievements keep whatever they already held. SerializableDictionary lets the
 * achievement table round-trip through XmlSerializer as a flat list of item elements, each holding
 * a key and a value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.IO;

/// <summary>
/// Container for the catalog; nothing here assigns the arrays, so one of the Init overloads must
/// run before they are read.
/// </summary>
[System.Serializable]
public class GameData {

    /// <summary>
    /// Filled only by the parameterless Init, with entries that have just a name and a string id.
    /// </summary>
    public UpgradeDescriptor[] payUpgrades;
    public UpgradeDescriptor[] billUpgrades;
    public UpgradeDescriptor[] safeUpgrades;
    public UpgradeDescriptor[] passiveUpgrades;

    /// <summary>
    /// Keyed by achievement id; the SerializableDictionary type is what lets XmlSerializer write
    /// this table.
    /// </summary>
    public SerializableDictionary<string, AchievementDescription> achievements;
}

/// <summary>
/// Extension methods that populate a GameData instance; each call assigns fresh arrays, so calling
/// Init twice replaces the contents rather than appending to them.
/// </summary>
public static class GameDataInit{

    private static Dictionary<string, int> tt;

    /// <summary>
    /// Scale multipliers for the price literals, for example 22f*K_*B_ = 22 × 1000 × 1e9 = 2.2e13.
    /// They are mutable statics, so changing one before Init rescales every later entry built from
    /// it. The products are computed in float, which keeps about seven significant digits; the
    /// largest, 226f*B_*B_*B_ = 2.26e29, stays below float's limit of about 3.4e38.
    /// </summary>
    public static float K_= 1000f;
    public static float M_= 1000000f;
    public static float B_= 1000000000f;

	/// <summary>
	/// Fills all four upgrade arrays and the achievement table from the lists below, overwriting
	/// any earlier contents of those fields.
	/// </summary>
	public static void Init (this GameData data){
        // Passive entries all use the two-number constructor, and each gets a pu_ string id, the
        // same prefix that the file-based Init sends to this array; array order is kept as
        // written.
        UpgradeDescriptor[] passiveUpgrades = new UpgradeDescriptor[]{   
			new UpgradeDescriptor("Сигареты штучно", 80, 1).SetStringID("pu_sigarety"),//sig
            new UpgradeDescriptor("Расклейка объяв", 400, 2).SetStringID("pu_advertsing"),//adv
            new UpgradeDescriptor("Газява \"На районе\"", 1.60f*K_, 3).SetStringID("pu_gazirovka"),//gaz
            new UpgradeDescriptor("Таксомотор \"Дорогу покажешь?\"", 8f*K_, 16).SetStringID("pu_taxi"),//tax
            new UpgradeDescriptor("Лохотрон наперсточный", 39f*K_, 50).SetStringID("pu_naperstki"),//nap
            new UpgradeDescriptor("Журнальчики для поциков", 156f*K_, 200).SetStringID("pu_magazine"),//mag
            new UpgradeDescriptor("Сотики в переходе", 650f*K_, 833).SetStringID("pu_mobile"),//mob

            new UpgradeDescriptor("Табачный ларь", 1.62f*M_, 3.5f*K_).SetStringID("pu_tobacco"),//tob
            new UpgradeDescriptor("Беляшная \"Друг человека\"", 3.25f*M_, 10.5f*K_).SetStringID("pu_belyashnaya"),//bel
            new UpgradeDescriptor("Ателье \"Дерзкий фасон\"", 5.2f*M_, 27.7f*K_).SetStringID("pu_atelie"),//ate
            new UpgradeDescriptor("Кальянная \"Гербарий\"", 48.7f*M_, 72.2f*K_).SetStringID("pu_kalyan"),//kal
            new UpgradeDescriptor("Пивной разливняк \"Зеленый\"", 520f*M_, 2.25f*M_).SetStringID("pu_beer"),//bee
            new UpgradeDescriptor("Хот-доги \"Дружок\"", 7.8f*B_, 9.72f*M_).SetStringID("pu_hotdogs"),//hot
            new UpgradeDescriptor("Театральный буфет", 650f*B_, 277f*M_).SetStringID("pu_theatre"),//the
            new UpgradeDescriptor("Хата посуточно", 22f*K_*B_, 13.3f*B_).SetStringID("pu_flatrenting"),//fla

            new UpgradeDescriptor("Банька", 96.5f*K_*B_, 55.5f*B_).SetStringID("pu_banya"),//ban
            new UpgradeDescriptor("Спортклуб \"Мечта дантиста\"", 900f*K_*B_, 177f*B_).SetStringID("pu_sportclub"),//spo
            new UpgradeDescriptor("СПА салон \"Четкая чикуля\"", 26f*M_*B_, 13f*K_*B_).SetStringID("pu_spa"),//spa
            new UpgradeDescriptor("Алкогольная круглосутка", 190f*M_*B_, 94.4f*K_*B_).SetStringID("pu_alcohol"),//alc
            new UpgradeDescriptor("Ритуальные услуги", 590f*M_*B_, 237f*K_*B_).SetStringID("pu_ritual"),//rit

            new UpgradeDescriptor("Бильярдная", 3.48f*B_*B_, 12.8f*M_*B_).SetStringID("pu_biliard"),//bil
            new UpgradeDescriptor("Керлинг \"Терки\"", 9.99f*B_*B_, 21.6f*M_*B_).SetStringID("pu_kerling"),//ker
            new UpgradeDescriptor("Кинозал \"Фап-фап\"", 70f*B_*B_, 29.2f*M_*B_).SetStringID("pu_movie"),//mov
            new UpgradeDescriptor("Авторынок \"Без пробега\"", 1.55f*K_*B_*B_, 70.7f*M_*B_).SetStringID("pu_autorynok")//aut
        };
        data.passiveUpgrades = passiveUpgrades;
        
        // Safe entries alternate: every second one, starting with su_patsany and ending with
        // su_president, gets the note "capacity" and the others get no note. The file-based loader
        // instead tags every su row.
        UpgradeDescriptor[] safeUpgrades = new UpgradeDescriptor[]{

			new UpgradeDescriptor("Бабки у подъезда", 400, 200).SetStringID("su_babki"),//bab
            new UpgradeDescriptor("Пацаны с района", 600, 1.5f*K_).SetNote("capacity").SetStringID("su_patsany"),//pat
            new UpgradeDescriptor("Свой участковый", 1.2f*K_, 7f*K_).SetStringID("su_uchastkovyi"),//uch
            new UpgradeDescriptor("Районные избиратели", 5f*K_, 6f*K_).SetNote("capacity").SetStringID("su_izbirateli"),//izb
            new UpgradeDescriptor("Присяжные", 13.2f*K_, 28f*K_).SetStringID("su_prisyazhnye"),//pri
            new UpgradeDescriptor("Братки", 50f*K_, 160f*K_).SetNote("capacity").SetStringID("su_bratki"),//bra
            new UpgradeDescriptor("Пожарные", 400f*K_, 600f*K_).SetStringID("su_pozharnye"),//poz
            new UpgradeDescriptor("Мэр", 4f*M_, 1.2f*M_).SetNote("capacity").SetStringID("su_mayor"),//may
            new UpgradeDescriptor("Роспотребнадзор", 15f*M_, 3.6f*M_).SetStringID("su_rospotrebnadzor"),//ros
            new UpgradeDescriptor("ГИБДД", 80f*M_, 56f*M_).SetNote("capacity").SetStringID("su_gibdd"),//gib
            new UpgradeDescriptor("Налоговая", 3.6f*B_, 1.6f*B_).SetStringID("su_nalogovaya"),//nal
            new UpgradeDescriptor("Таможня", 20f*B_, 40f*B_).SetNote("capacity").SetStringID("su_tamozhnya"),//tam
            new UpgradeDescriptor("Воры в законе", 130f*B_, 20f*B_).SetStringID("su_vory"),//vor
            new UpgradeDescriptor("МВД", 4f*K_*B_, 2.4f*K_*B_).SetNote("capacity").SetStringID("su_mvd"),//md
            new UpgradeDescriptor("ФСБ", 80f*K_*B_, 12f*K_*B_).SetStringID("su_fsb"),//fs
            new UpgradeDescriptor("Судья", 120f*K_*B_, 12f*K_*B_).SetNote("capacity").SetStringID("su_judge"),//jud
            new UpgradeDescriptor("Прокуратура", 4f*M_*B_, 670f*K_*B_).SetStringID("su_prokuratura"),//pro
            new UpgradeDescriptor("Министр финансов", 9f*M_*B_, 7.3f*M_*B_).SetNote("capacity").SetStringID("su_minfin"),//min
            new UpgradeDescriptor("Армия", 36.4f*M_*B_, 12f*M_*B_).SetStringID("su_army"),//arm
            new UpgradeDescriptor("ФСО", 226f*M_*B_, 67f*M_*B_).SetNote("capacity").SetStringID("su_fso"),//fso
            new UpgradeDescriptor("Совет федерации", 4.77f*B_*B_, 880f*M_*B_).SetStringID("su_sovfed"),//sov
            new UpgradeDescriptor("ГРУ", 555f*B_*B_, 220f*B_*B_).SetNote("capacity").SetStringID("su_gru"),//gru
            new UpgradeDescriptor("Конституционный суд", 4.8f*M_*B_*B_, 750f*B_*B_).SetStringID("su_constjud"),//con
            new UpgradeDescriptor("Президент", 5f*M_*B_*B_, 900f*B_*B_).SetNote("capacity").SetStringID("su_president")//pre
        };

        data.safeUpgrades = safeUpgrades;

        // The first and last bill entries use the two-number constructor, while the rest set one
        // price level and one amount level through the chained Add calls. Those amount levels grow
        // tenfold from one entry to the next, from 10 for bu_gaz up to 10f*K_*B_*B_ = 1e22 for
        // bu_goldmine.
        UpgradeDescriptor[] billUpgrades = new UpgradeDescriptor[]{

			new UpgradeDescriptor("СТО \"Небитый-некрашеный\"", 100, 1).SetStringID("bu_sto"),//sto
		    new UpgradeDescriptor("Газельки").AddPriceLevel(3.41f*K_).AddAmountLevel(10).SetStringID("bu_gaz"),//gaz
		    new UpgradeDescriptor("Крышевание рынка").AddPriceLevel(68.2f*K_).AddAmountLevel(100).SetStringID("bu_rynok"),//ryn
		    new UpgradeDescriptor("Рюмочная \"Успех\"").AddPriceLevel(1.36f*M_).AddAmountLevel(1f*K_).SetStringID("bu_ryumochnaya"),//rum
		    new UpgradeDescriptor("Булкотряс \"Танцор Диско\"").AddPriceLevel(20.4f*M_).AddAmountLevel(10f*K_).SetStringID("bu_disco"),//dis
		    new UpgradeDescriptor("Бар \"Зюзьга\"").AddPriceLevel(273f*M_).AddAmountLevel(100f*K_).SetStringID("bu_bar"),//bar
		    new UpgradeDescriptor("Шиномонтажка").AddPriceLevel(3.64f*B_).AddAmountLevel(M_).SetStringID("bu_shinomontazh"),//shi
		    new UpgradeDescriptor("Шашлычка").AddPriceLevel(54.6f*B_).AddAmountLevel(10f*M_).SetStringID("bu_shashlyck"),//shs
		    new UpgradeDescriptor("Стрип-клуб").AddPriceLevel(819f*B_).AddAmountLevel(100f*M_).SetStringID("bu_strip"),//stri
		    new UpgradeDescriptor("Оптовка").AddPriceLevel(11.3f*K_*B_).AddAmountLevel(B_).SetStringID("bu_opt"),//opt
		    new UpgradeDescriptor("Охотбаза").AddPriceLevel(125f*K_*B_).AddAmountLevel(10f*B_).SetStringID("bu_ohotbaza"),//oho
		    new UpgradeDescriptor("Заправка").AddPriceLevel(1.77f*M_*B_).AddAmountLevel(100f*B_).SetStringID("bu_zapravka"),//zap
		    new UpgradeDescriptor("Торговый комплекс").AddPriceLevel(30.5f*M_*B_).AddAmountLevel(K_*B_).SetStringID("bu_torgovyi"),//tor
		    new UpgradeDescriptor("Грузоперевозки").AddPriceLevel(482f*M_*B_).AddAmountLevel(10f*K_*B_).SetStringID("bu_gruzoperevozki"),//gru
		    new UpgradeDescriptor("Теплоход").AddPriceLevel(6.87f*B_*B_).AddAmountLevel(100f*K_*B_).SetStringID("bu_teplohod"),//tep
		    new UpgradeDescriptor("Автозавод").AddPriceLevel(78.7f*B_*B_).AddAmountLevel(M_*B_).SetStringID("bu_autozavod"),//aut
		    new UpgradeDescriptor("Аэрофлот").AddPriceLevel(887f*B_*B_).AddAmountLevel(10f*M_*B_).SetStringID("bu_aeroflot"),//aer
		    new UpgradeDescriptor("РЖД").AddPriceLevel(10.8f*K_*B_*B_).AddAmountLevel(100f*M_*B_).SetStringID("bu_rzhd"),//rzh
		    new UpgradeDescriptor("Газовое месторождение").AddPriceLevel(123f*K_*B_*B_).AddAmountLevel(B_*B_).SetStringID("bu_mestorozhdenie"),//mes
		    new UpgradeDescriptor("Нефтеналивной терминал").AddPriceLevel(1.38f*M_*B_*B_).AddAmountLevel(10f*B_*B_).SetStringID("bu_neft"),//nef
		    new UpgradeDescriptor("Добыча алмазов").AddPriceLevel(14.5f*M_*B_*B_).AddAmountLevel(100f*B_*B_).SetStringID("bu_diamond"),//dia
		    new UpgradeDescriptor("Атомная станция").AddPriceLevel(158f*M_*B_*B_).AddAmountLevel(K_*B_*B_).SetStringID("bu_atom"),//ato
		    new UpgradeDescriptor("Золотые рудники").AddPriceLevel(1.63f*B_*B_*B_).AddAmountLevel(10f*K_*B_*B_).SetStringID("bu_goldmine"),//gol
		    new UpgradeDescriptor("Космодром", 226f*B_*B_*B_, 100f*K_*B_*B_).SetStringID("bu_space")//spa

        };
        data.billUpgrades = billUpgrades;

        // Pay entries carry only a display name and a do_ string id; the file-based Init never
        // writes this array, because its switch has no do case.
        UpgradeDescriptor[] payUpgrades = new UpgradeDescriptor[]{
            
            new UpgradeDescriptor("Удвоить баланс налички").SetStringID("do_doublecash"),
            new UpgradeDescriptor("Удвоить скорость заработка").SetStringID("do_doublerevenue"),
            new UpgradeDescriptor("Получить 3.55 BB").SetStringID("do_lotsofmoney"),
            new UpgradeDescriptor("5 поддержек Кремля").SetStringID("do_5kremlin"),
            new UpgradeDescriptor("25 поддержек Кремля").SetStringID("do_25kremlin"),
            new UpgradeDescriptor("Удвоить скорость заработка на 24 часа").SetStringID("do_24hdoublerevenue"),
            new UpgradeDescriptor("Пригласить друга (удвоить скорость заработка на 24 часа)").SetStringID("do_invitefriend"),
            new UpgradeDescriptor("Просмотр видеоролика (удвоить скорость заработка на 24 часа)").SetStringID("do_watchvideo")

        };
        data.payUpgrades = payUpgrades;

        // Each id here becomes one achievement; a repeated id would make Dictionary.Add throw
        // ArgumentException partway through, leaving the table only partly filled.
        string[] achievementIds = new string[]{"gold_100k", "gold_250k", "gold_500k", "gold_750k", "gold_1m", "gold_10m", "gold_100m", "gold_1b", "gold_10b", "gold_100b", "gold_100kb",
            "goldennote_1", "goldennote_7", "goldennote_15", "goldennote_60", "goldennote_120", "goldennote_200", "goldennote_350", "goldennote_500", "goldennote_700", "goldennote_1000", "goldennote_1500", "goldennote_3000",
            "swipe", "case", "eachItemInCategory", "allItemsSwipe", "allItemsPassiveIncome", "allItemsCase"};
        // A new dictionary on each call, so achievements from an earlier Init are dropped.
        data.achievements = new SerializableDictionary<string, AchievementDescription>();
        foreach (string id in achievementIds)
            data.achievements.Add(id, NewAchievement(id));
        
        return;
	}

    /// <summary>
    /// Derives every field from the id. For "gold_1m" it gives ACHIEVEMENT_GOLD_1M_ID for both
    /// androidId and iosId, nameStringId ach_gold_1m and descriptionStringId ach_gold_1m_desc.
    /// urlVkImage is the same fixed value for every achievement, and urlFbImage and urlId are left
    /// null.
    /// </summary>
    static AchievementDescription NewAchievement(string id){
        // ToUpper applies the current culture's casing rules.
        string platformId = "ACHIEVEMENT_" + id.ToUpper() + "_ID";
        return new AchievementDescription{ id = id, nameStringId = "ach_" + id, descriptionStringId = "ach_" + id + "_desc",
            androidId = platformId, iosId = platformId, urlVkImage = "ach_image" };
    }

    /// <summary>
    /// Rebuilds the passive, bill and safe arrays from a tab-separated text asset under a Resources
    /// folder, leaving payUpgrades and achievements untouched. Each row gets exactly one price
    /// level and one amount level.
    /// </summary>
    public static void Init(this GameData data, string datapath){

        List<UpgradeDescriptor> passiveUpgrades = new List<UpgradeDescriptor>();
        List<UpgradeDescriptor> billUpgrades = new List<UpgradeDescriptor>();
        List<UpgradeDescriptor> safeUpgrades = new List<UpgradeDescriptor>();

        // Resources.Load returns null for a missing path, and the as-cast gives null for an asset
        // that is not text; in either case reading bindata.text throws NullReferenceException.
        TextAsset bindata = Resources.Load(datapath) as TextAsset;
        StringReader reader = new StringReader(bindata.text);

        string line;
        while ((line = reader.ReadLine()) != null)
        {
            // Columns are string id, name, price and amount. A kept row with fewer than four
            // fields throws IndexOutOfRangeException when the missing field is read.
            string[] fields = line.Split("\t".ToCharArray());
            // Skips the header row, whose first cell is the literal stringID, and any row with an
            // empty first cell, such as a blank line.
            if (fields[0]=="stringID" || fields[0]==string.Empty || fields[0]==null)
                continue;

            // Only the part before the first underscore is used: "pu_tobacco" splits into "pu" and
            // "tobacco" and goes to passiveUpgrades.
            string[] id_type = fields[0].Split("_".ToCharArray());
            UpgradeDescriptor upgrade = new UpgradeDescriptor();

            upgrade.stringID = fields[0];
            upgrade.name = fields[1];
            // double.Parse follows the current culture, so the decimal separator in the file must
            // match it. A non-numeric cell throws FormatException and stops the whole load before
            // any array is assigned.
            upgrade.AddPriceLevel(double.Parse(fields[2]));
            upgrade.AddAmountLevel(double.Parse(fields[3]));

            switch (id_type[0])
            {
                case "pu":
                    passiveUpgrades.Add(upgrade);
                    break;
                case "bu":
                    billUpgrades.Add(upgrade);
                    break;
                case "su":
                    // Every su row gets the capacity note, whatever its position in the file.
                    upgrade.note = "capacity";
                    safeUpgrades.Add(upgrade);
                    break;
                // Rows with any other prefix, including do, are parsed and then dropped.
                default:
                    break;

            }
        }

        // The arrays are assigned only after the loop finishes, so an exception during parsing
        // leaves the earlier arrays in place.
        data.passiveUpgrades = passiveUpgrades.ToArray();
        data.billUpgrades = billUpgrades.ToArray();
        data.safeUpgrades = safeUpgrades.ToArray();

    }

}

//Сериализуемый Dictionary
[System.Serializable]
[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue>
    : Dictionary<TKey, TValue>, IXmlSerializable
{
    #region Constructors

    public SerializableDictionary()
    {
    }

    /// <summary>
    /// Passes through to Dictionary's serialization constructor, so runtime serialization can
    /// rebuild the entries.
    /// </summary>
    public SerializableDictionary(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }

    #endregion
    #region IXmlSerializable Members

    /// <summary>
    /// IXmlSerializable implementations return null here; ReadXml and WriteXml define the layout
    /// instead.
    /// </summary>
    public XmlSchema GetSchema()
    {
        return null;
    }

    /// <summary>
    /// Expects the reader positioned on the wrapper element and reads through its end tag, taking
    /// children that each hold a key element and then a value element inside an item element.
    /// Entries are added to whatever the dictionary already holds.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // Must be read before Read, because Read moves past the element and the flag would then
        // describe the next node.
        var wasEmpty = reader.IsEmptyElement;

        reader.Read();

        // A self-closing wrapper such as an empty dictionary element has no end tag, so returning
        // here keeps the ReadEndElement below from failing.
        if (wasEmpty)
            return;

        // The loop stops at the wrapper's end tag; the MoveToContent call at the bottom skips
        // whitespace, so this check sees the next item or the end tag.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            var key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("value");
            var value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            // Add rather than the indexer, so a repeated key in the XML throws ArgumentException
            // instead of overwriting the earlier value.
            this.Add(key, value);

            reader.ReadEndElement();
            reader.MoveToContent();
        }

        // Consumes the wrapper's end tag and leaves the reader on whatever follows it.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Writes only the item elements; XmlSerializer writes the wrapper element around them, named
    /// dictionary by the XmlRoot attribute.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // Each key and each value is written as a nested element by its own XmlSerializer, giving
        // the same shape that ReadXml parses.
        foreach (var key in this.Keys)
        {
            writer.WriteStartElement("item");

            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();

            writer.WriteStartElement("value");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }

    #endregion

}
//ENDСериализуемый Dictionary

/*                  IDENTIFICATORS
pu - passive upgrades
bu - biznes upgrades
su - safety upgrades
do - donate upgrades
 */
