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
            // A start given an exported file imports it as a new project and opens that. Under
            // Mono no running window can be found to hand the path over to (WM_COPYDATA), so this
            // start opens it; a file that is not an export gives the usual start.
            DralaTor fileWindow = args.Length > 0 ? mgr.CreateNewDralaTor(args[0]) : null;
            if (fileWindow != null)
            {
                Application.Run(fileWindow);
                return;
            }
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
