namespace garsaTra.Policies.DataLayer
{
}
