using Ui0001.Properties;

using System;
using System.Reflection;

namespace Dashboard
{
    /// <summary>
    /// CommonControl는 Dashboard 와 각종 어셈블리의 인터페이스 역활을 수행 합니다.
    /// </summary>
    public class CommonControl : ICommonControl
    {
        private string _DllFilePath;
        private string _ItemName;
        private string _DllControlPath;
        private ItemButtonDataCotext _ItemButtonBinding;
        private DashboardDateContext _DashboardDataContext;

        /// <summary>
        /// CommonControl 생성자
        /// </summary>
        public CommonControl() {}
        /// <summary>
        /// CommonControl을 초기화 합니다.
        /// </summary>
        /// <param name="aDllFilePath">디버깅 용</param>
        /// <param name="aDashboardDataContext">CommonControl에서 사용할  Dashboard data binding</param>
        /// <returns>CommonControl 초기화에 성공하면 true, 실패하면 false</returns>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext) {
            _DllFilePath = aDllFilePath;

            _DashboardDataContext = aDashboardDataContext;

            // The name is read once here, so changing the culture after Load does not change what
            // ItemName returns.
            _ItemName = Resources.ItemName;
            AssemblyTitleAttribute myTitle = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
          
            // No separator is inserted, so ControlFolderPath must already end with one. For
            // example, "Controls\" and "Ui0001" give "Controls\Ui0001". The assembly must carry an
            // AssemblyTitleAttribute, or GetCustomAttribute returns null.
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, myTitle.Title); // control의 DLL 풀 경로
            // This never returns false. A failure above surfaces as an exception
            // instead.
            return true;
        }
        /// <summary>
        /// dashboard에서 DLL 디버깅 용으로만 사용합니다.
        /// Dashboard와 연동이 끝난 Control은 사용하지 않습니다.
        /// </summary>
        public string DllFilePath() {
            return _DllFilePath;
        }
        /// <summary>
        /// ICommonControl 멤버를 구현
        /// </summary>
        public string ItemName() {
            return _ItemName;
        }
        /// <summary>
        /// ICommonControl 멤버를 구현
        /// </summary>
        public string DllControlPath() {
            return _DllControlPath;
        }
        /// <summary>
        /// ICommonControl 멤버를 구현
        /// </summary>
        public DashboardDateContext GetDashboardDataContext() {
            return _DashboardDataContext;
        }
        /// <summary>
        /// ICommonControl 멤버를 구현
        /// </summary>
        public ItemButtonDataCotext GetItemButtonDataContext() {
            return _ItemButtonBinding;
        }
    }
}
