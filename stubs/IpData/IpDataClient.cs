// Stand-in for the IpData geolocation client library, which no package registry here serves.
// It asks no geolocation service: the city is taken from the local time zone's display name.
using System;
using System.Threading.Tasks;

namespace IpData
{
    /// <summary>
    /// Клиент службы геолокации
    /// </summary>
    public class IpDataClient
    {
        /// <summary>
        /// Клиент с ключом доступа к службе
        /// </summary>
        /// <param name="apiKey">Ключ доступа, не нужен без службы</param>
        public IpDataClient(string apiKey)
        {
        }

        /// <summary>
        /// Сведения о месте текущего компьютера: город - первое место в названии местного часового пояса,
        /// например "(UTC+03:00) Moscow, St. Petersburg" дает "Moscow"
        /// </summary>
        /// <returns></returns>
        public Task<IpInfo> Lookup()
        {
            string places = TimeZoneInfo.Local.DisplayName;
            int closingBracket = places.IndexOf(')');

            if (closingBracket >= 0)
            {
                places = places.Substring(closingBracket + 1);
            }

            return Task.FromResult(new IpInfo { City = places.Split(',')[0].Trim() });
        }
    }

    /// <summary>
    /// Сведения о месте
    /// </summary>
    public class IpInfo
    {
        /// <summary>
        /// Город
        /// </summary>
        public string City { get; set; }
    }
}
