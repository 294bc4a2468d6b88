namespace Soft_Hub.Models.Classes
{
    /// <summary>
    /// Лицензия клиента
    /// </summary>
    public class LicenseClass
    {
        /// <summary>
        /// Ключ лицензии
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Группа активации
        /// </summary>
        public int GroupId { get; set; }
    }
}
