/*
 * Keeps string values in memory, grouped first by an integer user ID and then by a string key,
 * with one lock object per instance serializing every call. SaveString creates a user's inner
 * dictionary on demand, and RemoveString drops it once it empties. GetCache, GetUserCache and
 * GetCacheCounts hand out copies built under the lock. SetCache and SetUserCache instead adopt the
 * caller's dictionaries by reference. The two static instances share no data and no lock.
 */
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Sales;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Services.Base
{
    public class DocumentsCacheHelper
    {

        /// <summary>
        /// Maps each user ID to that user's key-to-value dictionary; SetCache can swap this whole
        /// object, so locking goes through lockObj instead.
        /// </summary>
        private Dictionary<int, Dictionary<string, string>> UsersTempDocumentsCache { get; set; } = new Dictionary<int, Dictionary<string, string>>();
        public DocumentsCacheHelper()
        {
        }

        /// <summary>
        /// Two independent shared caches: values saved in one are never visible through the other,
        /// and each locks only its own lockObj.
        /// </summary>
        public static DocumentsCacheHelper CacheVentapp { get; } = new DocumentsCacheHelper();
        public static DocumentsCacheHelper CacheMiVentapp { get; } = new DocumentsCacheHelper();



        /// <summary>
        /// Every public method that reads or writes UsersTempDocumentsCache takes this lock,
        /// RemoveAllStrings through ClearUserCache, so no two calls on one instance do their
        /// dictionary work at the same time.
        /// </summary>
        private object lockObj = new object();

        #region Métodos CACHE

        /// <summary>
        /// Retorna un diccionario con la cantidad de documentos guardada en cache para cada usuario.
        /// </summary>
        public Dictionary<int, int> GetCacheCounts()
        {
            lock (lockObj)
            {
                // Counts are taken under the lock; users 7 with three keys and 9 with one give
                // {7:3, 9:1}.
                var outp = new Dictionary<int, int>();
                foreach (var kvp in UsersTempDocumentsCache)
                {
                    outp.Add(kvp.Key, kvp.Value.Count);
                }
                return outp;
            }
        }

        /// <summary>
        /// Retorna el cache completo.
        /// </summary>
        public Dictionary<int, Dictionary<string, string>> GetCache()
        {

            lock (lockObj)
            {
                // Both levels are copied, so the caller can enumerate or change the result without
                // holding the lock and without altering the live cache.
                var outp = new Dictionary<int, Dictionary<string, string>>();
                foreach (var kvp in UsersTempDocumentsCache)
                {
                    var userOutp = new Dictionary<string, string>();
                    foreach (var kvpIn in kvp.Value)
                    {
                        userOutp.Add(kvpIn.Key, kvpIn.Value);
                    }
                    outp.Add(kvp.Key, userOutp);
                }
                return outp;
            }
        }

        /// <summary>
        /// Establece el cache completo a partir del parámetro.
        /// </summary>
        public void SetCache(Dictionary<int, Dictionary<string, string>> cache)
        {
            lock (lockObj)
            {
                // The passed dictionary becomes the live cache itself, not a copy, so changes the
                // caller later makes to it show up here without going through the lock.
                UsersTempDocumentsCache = cache;
            }
        }

        /// <summary>
        /// Limpia el cache para todos los usuarios.
        /// </summary>
        public void ClearCache()
        {
            lock (lockObj)
            {
                // Clearing each inner dictionary before dropping it also empties any reference to
                // it still held elsewhere, such as one passed into SetUserCache or SetCache.
                foreach (var userDocs in UsersTempDocumentsCache)
                {
                    userDocs.Value.Clear();
                }
                UsersTempDocumentsCache.Clear();
            }
        }

        /// <summary>
        /// Retorna la cantidad de entradas en caché para un usuario.
        /// </summary>
        public int GetUserCacheCount(int userLicenseID)
        {
            lock (lockObj)
            {
                Dictionary<string, string> userDocsCache = null;
                if (UsersTempDocumentsCache.TryGetValue(userLicenseID, out userDocsCache))
                {
                    return userDocsCache.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Retorna el cache para un usuario dado.
        /// </summary>
        public Dictionary<string, string> GetUserCache(int userLicenseID)
        {
            lock (lockObj)
            {

                Dictionary<string, string> userDocsCache = null;
                if (UsersTempDocumentsCache.TryGetValue(userLicenseID, out userDocsCache))
                {
                    var outDict = new Dictionary<string, string>();
                    foreach (var kvp in userDocsCache)
                    {
                        outDict.Add(kvp.Key, kvp.Value);
                    }
                    return outDict;
                }
                // A user with no slot gets a fresh empty dictionary that is not stored, so adding
                // to it has no effect until it is passed to SetUserCache.
                userDocsCache = new Dictionary<string, string>();
                return userDocsCache;
            }
        }

        /// <summary>
        /// Establece el caché para un usuario dado.
        /// </summary>
        public void SetUserCache(int userLicenseID, Dictionary<string, string> userCache)
        {
            lock (lockObj)
            {
                if (UsersTempDocumentsCache.ContainsKey(userLicenseID))
                {
                    // Stores the caller's dictionary by reference; an existing slot's old
                    // dictionary is replaced, not cleared.
                    UsersTempDocumentsCache[userLicenseID] = userCache;
                }
                else
                {
                    UsersTempDocumentsCache.Add(userLicenseID, userCache);
                }
            }
        }

        /// <summary>
        /// Borrar cache de un usuario.
        /// </summary>
        public void ClearUserCache(int userLicenseID)
        {
            lock (lockObj)
            {
                Dictionary<string, string> userDocsCache = null;
                if (UsersTempDocumentsCache.TryGetValue(userLicenseID, out userDocsCache))
                {
                    userDocsCache.Clear();
                    UsersTempDocumentsCache.Remove(userLicenseID);
                }
            }
        }
        #endregion

        /// <summary>
        /// Retorna el objeto del usuario, insertándolo si no se había insertado aún.
        /// </summary>
        private Dictionary<string, string> GetOrCreateUserTempDocuments(int userLicenseID)
        {
            // Takes no lock of its own, so callers must already hold lockObj, as SaveString does.
            Dictionary<string, string> serializedDocuments = null;
            if (!UsersTempDocumentsCache.TryGetValue(Convert.ToInt32(userLicenseID), out serializedDocuments))
            {
                UsersTempDocumentsCache.Add(Convert.ToInt32(userLicenseID), new Dictionary<string, string>());
                return UsersTempDocumentsCache[userLicenseID];
            }

            return serializedDocuments;

        }

        /// <summary>
        /// Guarda un string en el cache.
        /// </summary>
        public void SaveString(int userLicenseID, string key, string value)
        {
            lock (lockObj)
            {
                var userTempDocuments = GetOrCreateUserTempDocuments(userLicenseID);
                // Saving the same key twice keeps only the later value.
                if (userTempDocuments.ContainsKey(key))
                {
                    userTempDocuments[key] = value;
                }
                else
                {
                    userTempDocuments.Add(key, value);
                }
            }
        }


        /// <summary>
        /// Retorna un string del cache dado el tempID.
        /// </summary>
        public string GetString(int userLicenseID, string key)
        {
            lock (lockObj)
            {
                // Both indexers throw KeyNotFoundException when the user has no slot or the key is
                // missing, unlike GetAllStrings, which returns an empty list.
                var userDocs = UsersTempDocumentsCache[userLicenseID];
                return userDocs[key];
            }
        }

        /// <summary>
        /// Retorna todos los strings para un usuario dado.
        /// </summary>
        public List<string> GetAllStrings(int userLicenseID)
        {
            lock (lockObj)
            {
                Dictionary<string, string> userDocs = null;
                if (UsersTempDocumentsCache.TryGetValue(userLicenseID, out userDocs))
                {
                    return userDocs.Values.ToList();
                }
                return new List<string>();
            }
        }


        /// <summary>
        /// Remueve un string del cache dado su tempID.
        /// </summary>
        public void RemoveString(int userLicenseID, string key)
        {
            lock (lockObj)
            {
                // Throws KeyNotFoundException when the user has no slot, while a missing key is
                // ignored because Remove just returns false.
                var userDocs = UsersTempDocumentsCache[userLicenseID];

                userDocs.Remove(key);

                // Dropping the emptied slot removes the user from GetCacheCounts and GetCache; the
                // next SaveString recreates it.
                if (userDocs.Count == 0)
                {
                    UsersTempDocumentsCache.Remove(userLicenseID);
                }
            }
        }

        /// <summary>
        /// Remueve el usuario completo del cache.
        /// </summary>
        public void RemoveAllStrings(int userLicenseID)
        {
            ClearUserCache(userLicenseID);
        }


    }
}
