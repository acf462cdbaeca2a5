/*
 * Holds an application's name, version and store link, read once from an IAppInfoService in the
 * constructor, so later changes in the service are not picked up. It also carries an
 * update-available flag that notifies listeners through ActualizacionDisponibleChanged.
 */
using System;

namespace Fennetix.Common.Applications
{
    public class AppInfo
    {
        private readonly IAppInfoService infoService;

        public AppInfo(IAppInfoService appInfoService)
        {
            infoService = appInfoService;
            Name = infoService.GetName();
            Version = infoService.GetVersion();
            AppLink = infoService.GetAppURLInStore();
        }

        public string Name { get; }

        public string Version { get; }

        public string AppLink { get; }

        private bool _ActualizacionDisponible;
        public bool ActualizacionDisponible 
        { 
            get => _ActualizacionDisponible; 
            // Raises the change event on every assignment, even when the new value equals the old
            // one.
            set
            {
                _ActualizacionDisponible = value;
                OnActualizacionDisponibleChanged();
            }
        }

        public event EventHandler ActualizacionDisponibleChanged;

        public void ChequearActualizaciones()
        {
            
        }

        protected void OnActualizacionDisponibleChanged()
        {
            ActualizacionDisponibleChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
