// Stand-in for the suite's platform: the employee that a user is.
namespace Welririx.Core
{
    public class Employee
    {
        public Employee(string employeeID)
        {
            EmployeeID = employeeID;
        }

        public string EmployeeID { get; private set; }
    }
}
