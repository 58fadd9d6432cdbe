using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Common;
using DAL;
using DralaTorAPP.Inner;

namespace DralaTorAPP
{
    static class Program
    {
        /// <summary>
        /// Loads the saved projects; a first run shows the template chooser, else the last project
        /// opens in the main window.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            DralaTorMgr mgr = DralaTorMgr.GetInstance();
            mgr.LoadSpaceModels(new WorkSpaceRepository(DatabaseType.Normal).GetAllWorkspaceModel());
            if (mgr.SpaceModels.Count == 0)
            {
                mgr.ShowModelForm(true);
                return;
            }
            string lastId = ConfigHelper.GetLastDralaTorId();
            WorkSpaceModel last = mgr.SpaceModels.Find(s => s.identifier == lastId) ?? mgr.GetSortedSpaceModels()[0];
            Application.Run(mgr.GetDralaTor(last));
        }
    }
}
