using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;
using System.Text.Json;

namespace ERP.Core
{
    /// <summary>
    /// Base of the company settings ("parámetros especiales" of the company). Every setting is one row
    /// of table paramconfig (id = setting name, valor = text value), read and saved through the unit of
    /// work given to the constructor. A dictionary id -> valor already read by the caller (one query
    /// for several settings objects) may be passed in; keys it lacks are read from the database on
    /// first use.
    /// </summary>
    public abstract class CompanySettingsBase
    {
        private readonly Dictionary<string, string> preloaded;
        private readonly Dictionary<string, string> loadedValues = new Dictionary<string, string>();
        private readonly List<string> keys = new List<string>();
        private readonly List<Action> resets = new List<Action>();
        private bool bulkLoaded;

        /// <param name="unitOfWork">Unit of work over the ERP database.</param>
        /// <param name="paramConfigs">Values already read from paramconfig (id -> valor), or null.</param>
        /// <param name="omitirValorPredeterminado">True: a setting without stored value has no default value.</param>
        /// <param name="initInmediately">True: all settings of this object are read now; false: on first use.</param>
        protected CompanySettingsBase(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
        {
            UnitOfWork = unitOfWork;
            preloaded = paramConfigs;
            OmitirValorPredeterminado = omitirValorPredeterminado;
            InitInmediately = initInmediately;
        }

        public IUnitOfWork UnitOfWork { get; }

        public bool OmitirValorPredeterminado { get; }

        protected bool InitInmediately { get; }

        /// <summary>Ids of the settings declared by this object.</summary>
        public IReadOnlyList<string> Keys => keys;

        /// <summary>Declares a setting with a default value.</summary>
        protected CompanySetting<T> Setting<T>(string key, T defaultValue)
        {
            var s = new CompanySetting<T>(this, key, true, defaultValue);
            keys.Add(key);
            resets.Add(s.Reset);
            return s;
        }

        /// <summary>Declares a setting without default value.</summary>
        protected CompanySetting<T> Setting<T>(string key)
        {
            var s = new CompanySetting<T>(this, key, false, default);
            keys.Add(key);
            resets.Add(s.Reset);
            return s;
        }

        /// <summary>Subclasses call this at the end of their constructor, once their settings are declared.</summary>
        protected void Initialize()
        {
            if (InitInmediately) LoadAll();
        }

        /// <summary>Reads all settings of this object (one query for the keys not in the preloaded dictionary).</summary>
        public void LoadAll()
        {
            var missing = keys.Where(k => preloaded == null || !preloaded.ContainsKey(k)).ToList();
            if (missing.Count > 0 && UnitOfWork != null)
            {
                var rows = UnitOfWork.Repo<paramconfig>().GetQuery(ParamConfigAccess.IdIn(missing)).ToList();
                foreach (var row in rows) loadedValues[ParamConfigAccess.GetId(row)] = ParamConfigAccess.GetValor(row);
                foreach (var k in missing.Where(k => !loadedValues.ContainsKey(k))) loadedValues[k] = null;
            }
            if (preloaded != null)
                foreach (var k in keys.Where(preloaded.ContainsKey)) loadedValues[k] = preloaded[k];
            bulkLoaded = true;
        }

        /// <summary>Forgets the values read so far; the next access reads the database again.</summary>
        public void Refresh()
        {
            loadedValues.Clear();
            bulkLoaded = false;
            foreach (var r in resets) r();
        }

        internal string ReadValue(string key)
        {
            if (loadedValues.TryGetValue(key, out var v)) return v;
            if (preloaded != null && preloaded.TryGetValue(key, out v))
            {
                loadedValues[key] = v;
                return v;
            }
            if (!bulkLoaded && InitInmediately) LoadAll();
            if (loadedValues.TryGetValue(key, out v)) return v;
            var found = UnitOfWork?.Repo<paramconfig>().GetQuery(ParamConfigAccess.IdEquals(key)).FirstOrDefault();
            v = found == null ? null : ParamConfigAccess.GetValor(found);
            loadedValues[key] = v;
            return v;
        }

        internal void SaveValue(string key, string text)
        {
            WriteRow(key, text);
            UnitOfWork.Save();
        }

        internal async Task SaveValueAsync(string key, string text)
        {
            WriteRow(key, text);
            await UnitOfWork.SaveAsync();
        }

        private void WriteRow(string key, string text)
        {
            if (UnitOfWork == null) throw new InvalidOperationException("No hay unidad de trabajo para guardar el parámetro " + key);
            var repo = UnitOfWork.Repo<paramconfig>();
            var row = repo.Get(ParamConfigAccess.IdEquals(key));
            if (row == null)
            {
                row = new paramconfig();
                ParamConfigAccess.SetId(row, key);
                ParamConfigAccess.SetValor(row, text);
                repo.Add(row);
            }
            else
            {
                ParamConfigAccess.SetValor(row, text);
                repo.Update(row);
            }
            loadedValues[key] = text;
        }

        /// <summary>
        /// The values read so far (id -> valor) as JSON, so that a document builder rebuilt from its
        /// elements can recreate its settings without reading the database.
        /// </summary>
        public string GetSerializedLoadedValues()
        {
            if (!bulkLoaded) LoadAll();
            var values = keys.Where(loadedValues.ContainsKey).ToDictionary(k => k, k => loadedValues[k]);
            return JsonSerializer.Serialize(values);
        }

        /// <summary>Reverse of <see cref="GetSerializedLoadedValues"/>.</summary>
        public static Dictionary<string, string> DeserializeLoadedValues(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            return JsonSerializer.Deserialize<Dictionary<string, string>>(json);
        }
    }
}
