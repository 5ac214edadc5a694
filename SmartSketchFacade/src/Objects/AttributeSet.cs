using System;

namespace SmartSketchFacade.Objects
{
	/// <summary>
	/// Wraps a late-bound attribute collection; every member resolves at run time, so a missing
	/// member fails only when called.
	/// </summary>
	public class AttributeSet
	{
		private dynamic _AttributeSet;

		internal AttributeSet(object	 attributeSet)
		{
			_AttributeSet = attributeSet;
		}

		public int Count
		{
			get
			{
                return _AttributeSet.Count;
			}
		}

        /// <summary>
        /// Возвращает объект атрибута по его номеру.
        /// </summary>
        /// <param name="Index">Номер атрибута. Нумерация начинается с нуля.</param>
        /// <returns>Объект атрибута</returns>
		public Attribute this[int Index]
		{
            get
            {                
				// The wrapped collection is 1-based while this indexer is 0-based, so Index 0
				// reads element 1 and Index equal to Count is out of range.
				return new Attribute(_AttributeSet[Index + 1]);                
            } 
		}


        /// <summary>
        /// Возвращает объект атрибута по имени атрибута.
        /// </summary>
        /// <param name="AttributeName">Точное наименование интересующего атрибута</param>
        /// <returns>Объект атрибута</returns>
		public Attribute this[string	 AttributeName]
		{
            get
            {
                // Count is re-read late-bound on every pass; the first exact, case-sensitive Name
                // match wins, so duplicate names return the lowest position.
                for (int cnt=1;cnt<=_AttributeSet.Count;cnt++)
	            {
					if (_AttributeSet[cnt].Name == AttributeName)
						return new Attribute(_AttributeSet[cnt]);
	            }

				// ничего не найдено
				throw new Exception("Не найден атрибут с указанным именем");
            } 
		}

        /// <summary>
        /// Функция проверяет наличие атрибута с указанным именем в коллекции.
        /// </summary>
        /// <param name="AttributeName"></param>
        /// <returns>
        /// True - атрибут с указанным именем найден,
        /// False - атрибут не найден.
        /// </returns>
        public bool Exists(string AttributeName)
        {
            // Same scan as the name indexer, but reports absence as false instead of throwing.
            for (int cnt = 1; cnt <= _AttributeSet.Count; cnt++)
            {
                if (_AttributeSet[cnt].Name == AttributeName)
                    return true;
            }
			
			return false;
        }
	}
}
