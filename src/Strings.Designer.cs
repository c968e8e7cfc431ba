namespace InfinityWarclicker {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т. д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью such as ResGen or Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("InfinityWarclicker.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Применить.
        /// </summary>
        public static string CaptionApply {
            get {
                return ResourceManager.GetString("CaptionApply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Назад.
        /// </summary>
        public static string CaptionBack {
            get {
                return ResourceManager.GetString("CaptionBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подтвердить.
        /// </summary>
        public static string CaptionConfirm {
            get {
                return ResourceManager.GetString("CaptionConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Продолжить.
        /// </summary>
        public static string CaptionContinue {
            get {
                return ResourceManager.GetString("CaptionContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создатели.
        /// </summary>
        public static string CaptionCreators {
            get {
                return ResourceManager.GetString("CaptionCreators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уменьшить.
        /// </summary>
        public static string CaptionDecrease {
            get {
                return ResourceManager.GetString("CaptionDecrease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Увеличить.
        /// </summary>
        public static string CaptionIncrease {
            get {
                return ResourceManager.GetString("CaptionIncrease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Да.
        /// </summary>
        public static string CaptionLikeIt {
            get {
                return ResourceManager.GetString("CaptionLikeIt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Музыка.
        /// </summary>
        public static string CaptionMusic {
            get {
                return ResourceManager.GetString("CaptionMusic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Защита Новы.
        /// </summary>
        public static string CaptionProtectionOfNova {
            get {
                return ResourceManager.GetString("CaptionProtectionOfNova", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Рейтинг.
        /// </summary>
        public static string CaptionRating {
            get {
                return ResourceManager.GetString("CaptionRating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отступить.
        /// </summary>
        public static string CaptionRetreat {
            get {
                return ResourceManager.GetString("CaptionRetreat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки.
        /// </summary>
        public static string CaptionSettings {
            get {
                return ResourceManager.GetString("CaptionSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Звуки игры.
        /// </summary>
        public static string CaptionSoundEffects {
            get {
                return ResourceManager.GetString("CaptionSoundEffects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Технология скрытности.
        /// </summary>
        public static string CaptionStealthTechnology {
            get {
                return ResourceManager.GetString("CaptionStealthTechnology", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Капитулировать.
        /// </summary>
        public static string CaptionSurrender {
            get {
                return ResourceManager.GetString("CaptionSurrender", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В бой!.
        /// </summary>
        public static string CaptionToBattle {
            get {
                return ResourceManager.GetString("CaptionToBattle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия {0}.
        /// </summary>
        public static string CaptionVersion {
            get {
                return ResourceManager.GetString("CaptionVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Продолжительность боя.
        /// </summary>
        public static string ColumnBattleDuration {
            get {
                return ResourceManager.GetString("ColumnBattleDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уровень сложности.
        /// </summary>
        public static string ColumnDifficultyLevel {
            get {
                return ResourceManager.GetString("ColumnDifficultyLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Самая быстрая Победа.
        /// </summary>
        public static string ColumnFastestWin {
            get {
                return ResourceManager.GetString("ColumnFastestWin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Глоры.
        /// </summary>
        public static string ColumnGlors {
            get {
                return ResourceManager.GetString("ColumnGlors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добыто графониума.
        /// </summary>
        public static string ColumnGraphoniumRefined {
            get {
                return ResourceManager.GetString("ColumnGraphoniumRefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Место.
        /// </summary>
        public static string ColumnRank {
            get {
                return ResourceManager.GetString("ColumnRank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уничтожено юнитов.
        /// </summary>
        public static string ColumnUnitsEliminated {
            get {
                return ResourceManager.GetString("ColumnUnitsEliminated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Мобилизовано юнитов.
        /// </summary>
        public static string ColumnUnitsMobilized {
            get {
                return ResourceManager.GetString("ColumnUnitsMobilized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Побед/Поражений.
        /// </summary>
        public static string ColumnWinLose {
            get {
                return ResourceManager.GetString("ColumnWinLose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Продолжительность боя.
        /// </summary>
        public static string LabelBattleDuration {
            get {
                return ResourceManager.GetString("LabelBattleDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Контролируемых нефтеперерабатывающих заводов.
        /// </summary>
        public static string LabelControlledRefineries {
            get {
                return ResourceManager.GetString("LabelControlledRefineries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Продолжительность сражения.
        /// </summary>
        public static string LabelElapsedTime {
            get {
                return ResourceManager.GetString("LabelElapsedTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Бесплатный графониум.
        /// </summary>
        public static string LabelFreeGraphonium {
            get {
                return ResourceManager.GetString("LabelFreeGraphonium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Глоры.
        /// </summary>
        public static string LabelGlors {
            get {
                return ResourceManager.GetString("LabelGlors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Всего глор.
        /// </summary>
        public static string LabelGlorsTotal {
            get {
                return ResourceManager.GetString("LabelGlorsTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добыто графониума.
        /// </summary>
        public static string LabelGraphoniumRefined {
            get {
                return ResourceManager.GetString("LabelGraphoniumRefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Премия за упорство.
        /// </summary>
        public static string LabelRewardForPerseverance {
            get {
                return ResourceManager.GetString("LabelRewardForPerseverance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уровень угрозы.
        /// </summary>
        public static string LabelThreatLevel {
            get {
                return ResourceManager.GetString("LabelThreatLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Бонус за уровень сложности.
        /// </summary>
        public static string LabelThreatLevelBonus {
            get {
                return ResourceManager.GetString("LabelThreatLevelBonus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уничтожено юнитов.
        /// </summary>
        public static string LabelUnitsEliminated {
            get {
                return ResourceManager.GetString("LabelUnitsEliminated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Мобилизовано юнитов.
        /// </summary>
        public static string LabelUnitsMobilized {
            get {
                return ResourceManager.GetString("LabelUnitsMobilized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Победа в сражении.
        /// </summary>
        public static string LabelVictoryReward {
            get {
                return ResourceManager.GetString("LabelVictoryReward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ∞.
        /// </summary>
        public static string SymbolInfinity {
            get {
                return ResourceManager.GetString("SymbolInfinity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поражение.
        /// </summary>
        public static string SymbolLose {
            get {
                return ResourceManager.GetString("SymbolLose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Победа.
        /// </summary>
        public static string SymbolWin {
            get {
                return ResourceManager.GetString("SymbolWin", resourceCulture);
            }
        }
    }
}
