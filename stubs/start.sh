# Sourced by tests/run.sh and example/run.sh: builds and starts the SQL Server stand-in
# (stubs/SqlStandIn) on 127.0.0.1:14333 with sql/ and the K3 views of stubs/k3_views.sql, and
# stops it when the calling script ends.
dotnet build stubs/SqlStandIn -c Release -o stubs/SqlStandIn/bin/out -v q -nologo
standin_log=$(mktemp)
dotnet stubs/SqlStandIn/bin/out/SqlStandIn.dll 14333 ErpSys=sql/system.sql K3Erp=stubs/k3_views.sql,sql/k3.sql >"$standin_log" 2>&1 &
standin_pid=$!
trap 'kill $standin_pid 2>/dev/null' EXIT
until grep -q ready "$standin_log"; do
    kill -0 $standin_pid 2>/dev/null || { cat "$standin_log"; exit 1; }
    sleep 0.2
done
