/*
 * Maps readable zone names, each starting with its GMT offset, to the integer codes of the kind
 * the schedule call's timezone parameter takes. The numbers are codes, not offsets or bit
 * positions. That is why members are grouped by offset while their values jump around. A member's
 * name and its number have to be kept together when editing.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Substantive.ConnectServices.VirtualClassroom;

[Flags]
enum BrainCertTimeZone
{
    /// <summary>
    /// Offsets read from the name, as GMT_Plus_H or GMT_Plus_H_MM, so GMT_Plus_5_30 is five hours
    /// thirty minutes ahead; the value 28 has no relation to the offset.
    /// </summary>
    GMT_Greenwich_Dublin_Edinburgh_Lisbon_London = 28,
    GMT_Monrovia_Reykjavik = 30,
    GMT_Plus_1_Amsterdam_Berlin_Bern_Rome_Stockholm_Vienna = 72,
    GMT_Plus_1_Brussels_Copenhagen_Madrid_Paris = 53,
    GMT_Plus_1_Sarajevo_Skopje_Warsaw_Zagreb = 14,
    GMT_Plus_1_West_Central_Africa = 71,
    GMT_Plus_1_Belgrade_Bratislava_Budapest_Ljubljana_Prague = 13,
    GMT_Plus_2_Amman = 83,
    GMT_Plus_2_Beirut = 84,
    GMT_Plus_2_Cairo = 24,
    GMT_Plus_2_Harare_Pretoria = 61,
    GMT_Plus_2_Helsinki_Kyiv_Riga_Sofia_Tallinn_Vilnius = 27,
    GMT_Plus_2_Jerusalem = 35,
    GMT_Plus_2_Minsk = 21,
    GMT_Plus_2_Windhoek = 86,
    /// <summary>
    /// Minsk also appears as GMT_Plus_2_Minsk with code 21, so the same city is reachable through
    /// two distinct codes, 21 and 31.
    /// </summary>
    GMT_Plus_3_Athens_Istanbul_Minsk = 31,
    GMT_Plus_3_Baghdad = 2,
    GMT_Plus_3_Kuwait_Riyadh = 49,
    GMT_Plus_3_Moscow_StPetersburg_Volgograd = 54,
    GMT_Plus_3_Nairobi = 19,
    GMT_Plus_3_Tbilisi = 87,
    GMT_Plus_3_30_Tehran = 34,
    GMT_Plus_4_AbuDhabi_Muscat = 1,
    /// <summary>
    /// Members ending in _1 are distinct codes, not aliases: this one is 88 while
    /// GMT_Plus_4_Baku_Tbilisi_Yerevan is 9, and each name parses to its own value.
    /// </summary>
    GMT_Plus_4_Baku_1 = 88,
    GMT_Plus_4_Baku_Tbilisi_Yerevan = 9,
    GMT_Plus_4_Port_Louis = 89,
    GMT_Plus_4_30_Kabul = 47,
    GMT_Plus_5_Ekaterinburg = 25,
    GMT_Plus_5_Islamabad_Karachi_1 = 90,
    GMT_Plus_5_Islamabad_Karachi_Tashkent = 73,
    GMT_Plus_5_30_Chennai_Kolkata_Mumbai_NewDelhi = 33,
    GMT_Plus_5_30_Sri_Jayawardenepura = 62,
    GMT_Plus_5_45_Kathmandu = 91,
    GMT_Plus_6_Almaty_Novosibirsk = 42,
    GMT_Plus_6_Astana_Dhaka = 12,
    GMT_Plus_6_30_Rangoon = 41,
    GMT_Plus_7_Bangkok_Hanoi_Jakarta = 59,
    GMT_Plus_7_Krasnoyarsk = 50,
    GMT_Plus_8_Beijing_Chongqing_HongKong_Urumqi = 17,
    GMT_Plus_8_Irkutsk_Ulaan_Bataar = 46,
    GMT_Plus_8_KualaLumpur_Singapore = 60,
    GMT_Plus_8_Perth = 70,
    GMT_Plus_8_Taipei = 63,
    GMT_Plus_9_Osaka_Sapporo_Tokyo = 65,
    GMT_Plus_9_Seoul = 77,
    GMT_Plus_9_Yakutsk = 75,
    GMT_Plus_9_30_Adelaide = 10,
    GMT_Plus_9_30_Darwin = 4,
    GMT_Plus_10_Brisbane = 20,
    GMT_Plus_10_Canberra_Melbourne_Sydney = 5,
    GMT_Plus_10_Guam_PortMoresby = 74,
    GMT_Plus_10_Hobart = 64,
    GMT_Plus_10_Vladivostok = 69,
    GMT_Plus_11_Magadan_SolomonIs_NewCaledonia = 15,
    GMT_Plus_12_Auckland_Wellington = 44,
    GMT_Plus_12_Fiji_Kamchatka_MarshallIs = 26,
    /// <summary>
    /// Negative offsets spell the sign as Minus because a minus sign cannot appear in a C#
    /// identifier.
    /// </summary>
    GMT_Minus_1_Azores = 6,
    GMT_Minus_1_CapeVerde = 8,
    GMT_Minus_2_MidAtlantic = 39,
    GMT_Minus_3_Brasilia = 22,
    GMT_Minus_3_BuenosAires_1 = 94,
    GMT_Minus_3_BuenosAires_Georgetown = 55,
    GMT_Minus_3_Greenland = 29,
    GMT_Minus_3_Montevideo = 95,
    GMT_Minus_3_30_Newfoundland = 45,
    GMT_Minus_4_AtlanticTime_Canada = 3,
    GMT_Minus_4_Georgetown_LaPaz_SanJuan = 57,
    GMT_Minus_4_Manaus = 96,
    GMT_Minus_4_Santiago = 51,
    GMT_Minus_4_30_Caracas = 76,
    GMT_Minus_5_Bogota_Lima_Quito = 56,
    GMT_Minus_5_EasternTime_US_Canada = 23,
    GMT_Minus_5_Indiana_East = 67,
    GMT_Minus_6_CentralAmerica = 11,
    GMT_Minus_6_CentralTime_US_Canada = 16,
    GMT_Minus_6_Guadalajara_MexicoCity_Monterrey = 37,
    GMT_Minus_6_Saskatchewan = 7,
    GMT_Minus_7_Arizona = 68,
    GMT_Minus_7_Chihuahua_LaPaz_Mazatlan = 38,
    GMT_Minus_7_MountainTime_US_Canada = 40,
    GMT_Minus_8_PacificTime_US_Canada = 52,
    GMT_Minus_8_Tijuana_BajaCalifornia = 104,
    GMT_Minus_9_Alaska = 48,
    GMT_Minus_10_Hawaii = 32,
    GMT_Minus_11_Midway_Samoa = 58,
    GMT_Minus_12_InternationalDateLineWest = 18,
    /// <summary>
    /// The highest code, 105, sits at the end out of offset order; no member uses 97 through 103,
    /// nor 92 or 93.
    /// </summary>
    GMT_Minus_4_EDT_US_Canada = 105,
}
