namespace Soft_Hub.Models.Classes
{
    /// <summary>
    /// Баннер дополнительного приложения
    /// </summary>
    public class AdClass
    {
        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Ссылка на изображение баннера
        /// </summary>
        public string ImageLink { get; set; }

        /// <summary>
        /// Ссылка, открываемая по нажатию
        /// </summary>
        public string Link { get; set; }
    }
}
