namespace Core.Helpers
{
    public enum ApplicationState
    {
        Active,// приложение на переднем плане
        Inactive,//(идет звонок) приложение получает события, но не выполняется в фоне
        Background,//приложение находится в фоне
        Default
    }
}
